namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public enum ResultsDescriptorsChangedAction : int
    {
        /// <summary>
        /// Same first three values as ChangedAction, but a distinct type without the async members.
        /// </summary>
        Added = 0,
        Removed,
        Changed,
        // A provider finished or dropped an analysis.
        AnalysisCompleted,
        AnalysisRemoved
    }
}
