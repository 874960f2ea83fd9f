using System;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.ResultsBuilder;

namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    /// <summary>
    /// An IResultsProviderServer implementation which sends the results changed event
    /// </summary>
    public class ResultsChangedServer : IResultsProviderServer
    {
        /// <summary>
        /// Unique identifier for an instance of ResultsChangedServer.
        /// </summary>
        public static ExternalServiceId Id = new ExternalServiceId(new Guid("6661389C-2324-4298-A8E6-F84C57648D1C"));

        /// <summary>
        /// Returns a description of the ResultsProvider External Service.
        /// </summary>
        public string GetDescription()
        {
            return "Results Builder - Results Changed Server";
        }

        /// <summary>
        /// Returns the name of the ResultsProvider External Service.
        /// </summary>
        public string GetName()
        {
            return "ResultsChangedServer";
        }

        /// <summary>
        /// Returns the GUID associated with a particular instance of ResultsChangedServer. 
        /// </summary>
        public Guid GetServerId()
        {
            return Id.Guid;
        }

        /// <summary>
        /// Returns the ID of the External Service associated with this server.
        /// </summary>
        public ExternalServiceId GetServiceId()
        {
            return ResultsProviderService.Id;
        }

        /// <summary>
        /// Returns the name of the vendor providing the ResultsProvider.
        /// </summary>
        public string GetVendorId()
        {
            return "JALRANIX";
        }

        /// <summary>
        /// Executes the ResultsChangedServer with the given document and external data.
        /// </summary>
        /// <param name="document">The document to perform the resolve operation on.</param>
        /// <param name="data">The data containing the arguments for the ResultsProvider.</param>
        /// <remarks>For more information about IExternalServer.Resolve methods, see the Revit API documentation.</remarks>
        public bool Execute(Document document, IExternalData data)
        {
            try
            {
                // For results-change data the result of OnProviderEvent is returned; any other
                // data falls through to true.
                if(data is ResultsChangedServerData)
                    return RemoteResultsAccess.OnProviderEvent((data as ResultsChangedServerData).Arguments);

                else if (data is StartUpdater)
                {
                    ResultsBuilderApplication.RegisterResultsBuilderUpdater();
                }
            }
            catch (Exception)
            { }

            return true;
        }
    }
}
