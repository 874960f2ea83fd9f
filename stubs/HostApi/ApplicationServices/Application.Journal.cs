// Stand-in for the host API's Application.RecordingJournalFilename: the file the session's journal
// is recorded to, in the session's journal folder (the journal lines are kept in memory here).
using System.IO;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public string RecordingJournalFilename => Path.Combine(Path.GetTempPath(), "host-journals", "journal.txt");
    }
}
