using Autodesk.Revit.DB.ExternalService;

namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    /// <summary>
    /// The external data object supplied to the ResultsChangedServer.
    /// </summary>
    public class ResultsChangedServerData : IExternalData
    {
        /// <summary>
        /// Property which holds the resultsChanged event arguments.
        /// </summary>
        public ResultsChangedEventArgs Arguments
        {
            get;
            set;
        }
      
    }
}
