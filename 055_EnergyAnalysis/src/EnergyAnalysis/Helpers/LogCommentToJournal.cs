using Autodesk.Revit.UI;

namespace EnergyAnalysis.Helpers
{
    /// <summary>
    /// Writes the add-in's messages to the host's journal, so a failure can be traced afterwards.
    /// </summary>
    public class LogCommentToJournal
    {
        private readonly UIApplication _uiapp;

        public LogCommentToJournal(UIApplication uiapp)
        {
            _uiapp = uiapp;
        }

        public void LogComment(string comment)
        {
            _uiapp?.Application?.WriteJournalComment("EnergyAnalysis: " + comment, true);
        }

        public void LogException(string exception)
        {
            LogComment("Exception: " + exception);
        }
    }
}
