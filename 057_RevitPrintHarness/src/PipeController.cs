/*
 * Serves a named pipe on one background task that waits for a client, reads one message,
 * dispatches it, writes a reply, disconnects and repeats. A message is a name, optionally followed
 * by a separator and a payload, and may carry a no-wait marker. Names in PostMessage go to
 * onPostMessageReceived and are acknowledged with OkStringGUID; names in ReceiveMessage go to
 * onMessageReceived, whose returned string is the reply. The loop ends on Close, after a
 * FinishCore message, or on an error. Handlers run on the pipe task.
 */
using System;
using System.IO.Pipes;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Revit.PrintHarness.PHUtility;

namespace Revit.PrintHarness
{
    public delegate String MessageReceivedDelegate(ReceiveMessage msg);
    public delegate void PostMessageReceivedDelegate(PostMessage msg, String text);

    public class PipeController
    {
        public event MessageReceivedDelegate onMessageReceived;
        public event PostMessageReceivedDelegate onPostMessageReceived;

        private IntPtr m_handle = IntPtr.Zero;
        private CancellationTokenSource m_cts = new CancellationTokenSource();
        /// <summary>
        /// Set when FinishCore arrives; the loop then closes the server after replying to that
        /// message.
        /// </summary>
        private Boolean m_canClosePipe;

        public void StartListening()
        {
            m_handle = PipeHelper.CreatePipe(PHPipeInfo.PHPipeName);
            Task.Run(() => Listening(m_cts.Token), m_cts.Token);
        }

        public void Close()
        {
            m_cts.Cancel();
            PipeHelper.CloseServer(m_handle);
        }

        private void PipeThreadFailClose()
        {
            Close();
            throw new Exception("Listening in pipe thread failed.");
        }

        private void Listening(CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    PipeHelper.ServerConnect(m_handle);
                    // A cancel that happens while waiting for a client ends the loop here, before
                    // any data is read.
                    token.ThrowIfCancellationRequested();
                    String msg = PipeHelper.ReadData(m_handle);
                    ProcessMessage(msg);
                    PipeHelper.Disconnect(m_handle);

                    // Checked after Disconnect, so the FinishCore reply has already been written
                    // when the server closes.
                    if (m_canClosePipe)
                    {
                        PipeHelper.CloseServer(m_handle);
                        break;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation closes the server handle here, even if Close has already run once.
                Close();
            }
            catch(Exception)
            {
                // Any other failure, including one rethrown from a handler, closes the pipe and
                // faults the listening task.
                PipeThreadFailClose();
            }
        }

        private void ProcessMessage(String msgText)
        {
            String msg = String.Empty;
            String info = String.Empty;
           
            // The marker may appear anywhere in the text, and every occurrence is removed.
            Boolean noWaitMsgBack = msgText.Contains(PHPipeInfo.NoWaitMsgBackID);
            if (noWaitMsgBack)
            {
                msgText = msgText.Replace(PHPipeInfo.NoWaitMsgBackID, "");
            }

            // Example: "FinishCore" + separator + "abc" gives msg FinishCore and info abc. The
            // substring keeps the separator, which Replace then strips along with any other copy
            // in the payload. Without a separator the whole text is the name and info stays empty.
            Int32 seperatorIndex = msgText.IndexOf(PHPipeInfo.SeparatorGUID);
            if (-1 != seperatorIndex)
            {
                msg = msgText.Substring(0, seperatorIndex);

                info = msgText.Substring(seperatorIndex);
                info = info.Replace(PHPipeInfo.SeparatorGUID, "");
            }
            else
            {
                msg = msgText;
            }

            // IsDefined with a string needs an exact, case-sensitive member name; a name in
            // neither enum gets no reply at all.
            if (Enum.IsDefined(typeof(PostMessage), msg))
            {
                PostMessage postMsgType = (PostMessage)PostMessage.Parse(typeof(PostMessage), msg);
                if (PostMessage.FinishCore == postMsgType)
                {
                    m_canClosePipe = true;
                }

                ProcessPostMessage(postMsgType, info, noWaitMsgBack);
            }
            else if (Enum.IsDefined(typeof(ReceiveMessage), msg))
            {
                ProcessReceiveMessage(msg);
            }
        }

        private void ProcessReceiveMessage(String msg)
        {
            try
            {
                ReceiveMessage receiveMsgType = (ReceiveMessage)ReceiveMessage.Parse(typeof(ReceiveMessage), msg);
                String returnStr = this.onMessageReceived(receiveMsgType);

                // An empty or null reply is replaced with EmptyStringGUID, so the client always
                // reads a non-empty answer.
                if (String.IsNullOrEmpty(returnStr))
                {
                    returnStr = PHPipeInfo.EmptyStringGUID;
                }
                PipeHelper.WriteData(m_handle, returnStr);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// With the no-wait marker, the ack is written before the handler runs, so the core is not
        /// held while the handler works. Otherwise the core waits until the handler returns.
        /// </summary>
        private void ProcessPostMessage(PostMessage msgType, String text, Boolean returnImmediately)
        {
            try
            {
                //Send acknolaged firstly if we don't care about replying to core.
                if (returnImmediately)
                {
                    PipeHelper.WriteData(m_handle, PHPipeInfo.OkStringGUID);
                    this.onPostMessageReceived(msgType, text);
                }
                else
                {
                    this.onPostMessageReceived(msgType, text);
                    PipeHelper.WriteData(m_handle, PHPipeInfo.OkStringGUID);
                }
            }
            catch(Exception)
            {
                throw;
            }
        }
    }
}
