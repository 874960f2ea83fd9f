using System;
using Revit.PrintHarness.PHUtility;

namespace Revit.PrintHarness
{
    /// <summary>
    /// Pipe Client allow communication between PrintHarness and Revit PrintHarness Interface. 
    /// </summary>
    public class PipeClient
    {
        #region Members

        #endregion

        #region Public interface
        /// <summary>
        /// Get revit project file
        /// </summary>
        /// <returns></returns>
        public string GetRevitProjectFileFromPHL()
        {
            return SendMessage(ReceiveMessage.GetProject);
        }
        
        /// <summary>
        /// Get next view to be printed
        /// </summary>
        /// <returns></returns>
        public string GetNextViewFromPHL()
        {
            // Null is returned when the reply is the empty-string marker, so callers must allow
            // for it.
            return SendMessage(ReceiveMessage.GetNextView);
        }

        /// <summary>
        /// Update batch print state by sending a named pipe message to Revit PrintHarness Interface.
        /// </summary>
        /// <param name="msgType">Message type</param>
        public void UpdateStatusToPHL(PostMessage msgType)
        {
            // Waits for the reply; compare NotifyKillorRestartInfor.
            NotifyMessage(msgType, false);
        }

        /// <summary>
        /// A job terminates because of internal error
        /// </summary>
        /// <param name="txt">Additional text</param>
        public void PostJobError(string txt)
        {
            NotifyMessageAndText(PostMessage.PrintError, txt,false);
        }

        /// <summary>
        /// An error occurs, which will cause PrintHarness exit.
        /// </summary>
        /// <param name="txt"></param>
        public void PostFatalErrorInfor(string txt)
        {
            // Unlike PostJobError, this adds the no-wait marker to the message.
            NotifyMessageAndText(PostMessage.FatalError, txt, true);
        }

        /// <summary>
        /// PrintHarness tell Revit PrintHarness Interface to whether restart for encountering unknown error 
        /// and continue printing by sending a pipe message to Revit PrintHarness Interface.
        /// Because this function is called asynchronously, no message will be get at the end of this procedure.
        /// </summary>
        /// <param name="msg">Message for asking about restarting</param>
        public void NotifyKillorRestartInfor(PostMessage msg)
        {
            NotifyMessage(msg,true);
        }
        #endregion

        #region Private method
        /// <summary>
        /// Send message from Print Harness to Revit PrintHarness Interface. 
        /// </summary>
        /// <param name="msg">Message Type </param>
        /// <returns>Message</returns>
        public string SendMessage(ReceiveMessage msg)
        {
            // Every request uses its own connection: connect, write one message, read one reply,
            // disconnect, then close.
            IntPtr myHandle = ConnectToPipe(PHPipeInfo.PHPipeName);
            PipeHelper.WriteData(myHandle, msg.ToString());
            string str = PipeHelper.ReadData(myHandle);
            //convert empty string to null
            if(PHPipeInfo.EmptyStringGUID == str)
                str = null;
            PipeHelper.Disconnect(myHandle);
            PipeHelper.CloseClient(myHandle);
            return str;
        }

        /// <summary>
        /// Notify RPPHeadless with informations.
        /// </summary>
        /// <param name="msg">Informations send from Print Harness.</param>
        /// <param name="returnImmediately">return even before RPPHeadless process the message</param>
        public void NotifyMessage(PostMessage msg,bool returnImmediately)
        {
            NotifyMessage(msg.ToString(), returnImmediately);
        }

        /// <summary>
        /// Notify RPPHeadless with informations.
        /// </summary>
        /// <param name="msgType">Message type</param>
        /// <param name="msgText">Additional message content</param>
        /// <param name="returnImmediately">return even before RPPHeadless process the message</param>
        public void NotifyMessageAndText(PostMessage msgType, string msgText,bool returnImmediately)
        {
            // Type and text are joined by SeparatorGUID. A null msgText concatenates as empty,
            // leaving the separator at the end.
            string msg = msgType.ToString() + PHPipeInfo.SeparatorGUID + msgText;
            NotifyMessage(msg, returnImmediately);
        }

        /// <summary>
        /// connect to RPPHeadless
        /// </summary>
        /// <param name="msg">message send from Print Harness</param>
        /// <param name="returnImmediately">return even before RPPHeadless process the message</param>
        private void NotifyMessage(string msg, bool returnImmediately)
        {
            IntPtr myHandle = ConnectToPipe(PHPipeInfo.PHPipeName);

            if (returnImmediately)
            {
                // The marker is appended after any text, so it is always the last part of the
                // message.
                msg += PHPipeInfo.NoWaitMsgBackID;
            }
            PipeHelper.WriteData(myHandle, msg);
            // In both modes the reply is read and discarded before the connection is closed.
            PipeHelper.ReadData(myHandle);
            PipeHelper.Disconnect(myHandle);
            PipeHelper.CloseClient(myHandle);
        }

        /// <summary>
        /// Connect to Named Pipe established by RPPHeadless.
        /// </summary>
        /// <param name="pipeName">Named Pipe Name</param>
        /// <returns></returns>
        private IntPtr ConnectToPipe(string pipeName)
        {
            // Connection failures reach the caller unchanged, and nothing here retries.
            try
            {
                return PipeHelper.ClientConnect(PHPipeInfo.PHPipeName);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
