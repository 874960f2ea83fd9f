/*
 * Makes its constructing thread reachable through Current so the service methods can marshal calls
 * to it; StartUpdater is an empty marker payload.
 */
using System.Windows.Threading;

namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    internal class StartUpdater : Autodesk.Revit.DB.ExternalService.IExternalData
    {
    }
        
    internal class ProviderDispatcher : DispatcherObject
    {
        public ProviderDispatcher()
        {
            Current = this;
        }

        public static ProviderDispatcher Current
        {
            get;
            private set;
        }
    }
}
