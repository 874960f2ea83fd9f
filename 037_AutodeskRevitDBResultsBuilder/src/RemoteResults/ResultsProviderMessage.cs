namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    /// <summary>
    /// Structure that encapsulate the information about a message
    /// </summary>
    public struct ResultsProviderMessage
    {
        /// <summary>
        /// Title of message
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// A generic code for the message
        /// </summary>
        public long Code { get; set; }
        /// <summary>
        /// ResultsProviderMessageCode that will be used to dispatch
        /// the message in different UI environments
        /// </summary>
        public ResultsProviderMessageCode MessageCode { get; set; }
        /// <summary>
        /// Descriptor of the message
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// ResultsProviderMessageType that defines the mood that we present the message;
        /// (Informational, warning or critical)
        /// </summary>
        public ResultsProviderMessageType Type { get; set; }
        /// <summary>
        /// Options for the use of the message (Ok, Yes, No ...).
        /// </summary>
        public ResultsProviderMessageOption Option { get; set; }
    }
}
