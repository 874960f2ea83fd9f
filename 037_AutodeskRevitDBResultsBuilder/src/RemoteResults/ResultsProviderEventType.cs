namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public enum ResultsProviderEventType : int
    {
        /// <summary>
        /// Begin and End alternate, so each Begin is even and its End is the next odd value.
        /// </summary>
        BeginSequence = 0,
        EndSequence,
        BeginGet,
        EndGet,
        BeginUpdate,
        EndUpdate,
        BeginQuery,
        EndQuery,
        BeginLoad,
        EndLoad,
        BeginAction,
        EndAction,

        // In case of asynchronous calls
        Progress,
        Message,
        DescriptorsSynchronized = EndGet,
        // A provider became accessible or inaccessible.
        ProviderStateChanged = Message + 1
    }
}
