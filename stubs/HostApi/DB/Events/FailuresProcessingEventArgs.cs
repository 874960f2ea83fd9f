// Stand-in for the host API's FailuresProcessingEventArgs: what the application's FailuresProcessing
// event hands its handlers when a transaction with failures commits: the failures accessor and the
// processing result the handlers set.
namespace Autodesk.Revit.DB.Events
{
    public class FailuresProcessingEventArgs : RevitAPISingleEventArgs
    {
        private readonly FailuresAccessor m_accessor;
        private FailureProcessingResult m_result = FailureProcessingResult.Continue;

        internal FailuresProcessingEventArgs(FailuresAccessor accessor) : base(null) { m_accessor = accessor; }

        public FailuresAccessor GetFailuresAccessor() => m_accessor;
        public FailureProcessingResult GetProcessingResult() => m_result;
        public void SetProcessingResult(FailureProcessingResult result) => m_result = result;
    }
}
