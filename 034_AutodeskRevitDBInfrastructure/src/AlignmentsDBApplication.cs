using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB.Infrastructure
{
  /// <summary>
  /// The alignments add-in application: it keeps the application it was started on, so that the
  /// alignment code can write its notes to the journal.
  /// </summary>
  public class AlignmentsDBApplication : IExternalDBApplication
  {
    private static ControlledApplication s_application;

    public ExternalDBApplicationResult OnStartup(ControlledApplication application)
    {
      s_application = application;
      return ExternalDBApplicationResult.Succeeded;
    }

    public ExternalDBApplicationResult OnShutdown(ControlledApplication application)
    {
      s_application = null;
      return ExternalDBApplicationResult.Succeeded;
    }

    internal static void JournalComment(string comment)
    {
      s_application?.WriteJournalComment(comment, true);
    }
  }
}
