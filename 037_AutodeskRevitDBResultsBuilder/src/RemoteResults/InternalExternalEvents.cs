/*
 * Gives Revit two external-event handlers, and each Execute hands its work to
 * ResultsProviderService. One pops and runs the internal actions queued by RunInternalAction. The
 * other delivers the results-changed arguments that ExecuteResultsChanged has queued and marked.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    internal class InternalExternalEventHandler : IExternalEventHandler
    { 
        public void Execute(UIApplication api)
        {
            // Pops and runs queued actions until the stack is empty, so the last action pushed
            // runs first.
            ResultsProviderService.ExectuteInternalActions();
        }

        public string GetName()
        {
            return "ResultBuilderProviderInternalExternalEventHandler";
        }

        public string GetDescription()
        {
            return "ResultsBuilder internal external event for provider notification.";
        }
}

    internal class ProviderExternalEventHandler : IExternalEventHandler
    {
        public ResultsChangedEventArgs Arguments { get; set; }

        public void Execute(UIApplication api)
        {
                // Delivers only entries marked true, removing each one before handing it to
                // RemoteResultsAccess.OnProviderEvent.
                ResultsProviderService.ExectuteAllEvents();
        }

        public string GetName()
        {
            return "ResultBuilderProviderExternalEventHandler";
        }

        public string GetDescription()
        {
            return "ResultsBuilder external event for provider notification.";
        }

    }
}
