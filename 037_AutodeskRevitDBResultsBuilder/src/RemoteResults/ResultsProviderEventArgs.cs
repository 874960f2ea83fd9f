using System.Collections.Generic;

namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    /// <summary>
    /// Results provider message event arguments
    /// </summary>
    public class ResultsProviderEventArgs : System.EventArgs
    {
        ResultsProviderMessage message;

        /// <summary>
        /// Constructor for a synchronous/asynchronous operation
        /// </summary>
        /// <param name="type">Event type</param>
        /// <param name="controlType">Flag to indicate if the method is synchronous/asynchronous</param>
        /// <param name="providers">Vendor providers located in the system</param>
        public ResultsProviderEventArgs(ResultsProviderEventType type, ControlType controlType, List<IResultsProvider> providers)
        {
            this.Providers = providers;
            this.ControlType = controlType;
            this.Type = type;
        }
        /// <summary>
        /// Constructor for a action operation
        /// </summary>
        /// <param name="type">Event type</param>
        /// <param name="providerAction">ProviderAction raising the event</param>
        /// <param name="providers">Vendor providers located in the system</param>
        public ResultsProviderEventArgs(ResultsProviderEventType type, ProviderAction providerAction, List<IResultsProvider> providers)
        {
            this.Providers = providers;
            this.ProviderAction = providerAction;
            this.Type = type;
        }

        /// <summary>
        /// Constructor for a message type event.
        /// </summary>
        /// <param name="messageType">Type of message</param>
        /// <param name="messageOption">Option to decorate the message</param>
        /// <param name="messageCode">Code of the message</param>
        /// <param name="messageTitle">Title of the message</param>
        /// <param name="messageDescription">Description of the message</param>
        public ResultsProviderEventArgs(ResultsProviderMessageType messageType, 
            ResultsProviderMessageOption messageOption, long messageCode, 
            string messageTitle,
            string messageDescription)
        {
            this.Type = ResultsProviderEventType.Message;
            // Message is a struct held in a field so that its members can be set one by one here.
            this.message = new ResultsProviderMessage();
            this.message.Code = messageCode;
            this.message.Title = messageTitle;
            this.message.Description = messageDescription;
            this.message.Option = messageOption;
            this.message.Type = messageType;
        }

        /// <summary>
        /// Constructor for a message type event.
        /// </summary>
        /// <param name="message"></param>
        public ResultsProviderEventArgs(ResultsProviderMessage message)
        {
            this.Type = ResultsProviderEventType.Message;
            this.message = message;
        }

        /// <summary>
        /// Constructor for a progress type event.
        /// </summary>
        /// <param name="progress"></param>
        public ResultsProviderEventArgs(ResultsProviderProgress progress)
        {
            this.Type = ResultsProviderEventType.Progress;
            this.Progress = progress;
        }

        /// <summary>
        /// ProviderAction enumerator that raise the action
        /// </summary>
        public ProviderAction ProviderAction { get; set; }

        /// <summary>
        /// ControlType enumerator for the synchronization of the results
        /// </summary>
        public ControlType ControlType { get; set; }

        /// <summary>
        /// List of vendor providers located on the system that raise the event
        /// </summary>
        public List<IResultsProvider> Providers { get; set; }

        /// <summary>
        /// Type of the event
        /// </summary>
        public ResultsProviderEventType Type { get; set; }

        /// <summary>
        /// Struct encapsulatin the progress state provided by
        /// the event with type = ResultsProviderEventType.Progress
        /// </summary>
        public ResultsProviderProgress Progress { get; set; }

        /// <summary>
        /// Struct encapsulating a message event provided by the event with
        /// type = ResultsProviderEventType.Message
        /// </summary>
        public ResultsProviderMessage Message
        {
            get { return this.message; }
            set { this.message = value; }
        }
    }
}
