/*
 * Server contract that runs against a document with external data and returns a bool.
 */
using Autodesk.Revit.DB.ExternalService;

namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
	public interface IResultsProviderServer : IExternalServer
	{
		bool Execute(Document document, IExternalData data);
    }
}
