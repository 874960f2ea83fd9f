// Stand-in for the state of the host's native desktop (UI framework) that the managed UI services
// read and change: the main window's browser settings, the session options, the debug-mode
// switches, the journal (muted or not), the commands invoked by id. The stand-in has no native
// document and no native windows.
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;

internal static unsafe class NativeDesktop
{
    private static MainWindowInfo* s_mainWindowInfo;
    private static Native.Layouts.Options* s_options;

    /// <summary>The folder names of the product's settings under the user's application data.</summary>
    internal const string VendorFolderName = "HostVendor";
    internal const string ProductRootName = "Host";

    /// <summary>The debug-mode switches that are on (none unless a run turns them on).</summary>
    internal static readonly HashSet<string> DebugModes = new HashSet<string>();

    /// <summary>The command ids invoked through the command handler service, in order.</summary>
    internal static readonly List<string> InvokedCommands = new List<string>();

    /// <summary>How many journal mute scopes are open; while one is, nothing is journaled.</summary>
    internal static int JournalMuted;

    internal static bool VerboseJournal;

    internal static bool HistoryOrderEnabled;

    internal static MainWindowInfo* MainWindowInfo
    {
        get
        {
            if (s_mainWindowInfo == null)
            {
                s_mainWindowInfo = (MainWindowInfo*)Native.NativeHeap.Allocate((ulong)sizeof(MainWindowInfo));
                s_mainWindowInfo->DisplayProjectBrowser = 1;
                s_mainWindowInfo->DisplayPropertiesPalette = 1;
            }
            return s_mainWindowInfo;
        }
    }

    internal static Native.Layouts.Options* Options => s_options != null ? s_options : (s_options = (Native.Layouts.Options*)Native.NativeHeap.Allocate((ulong)sizeof(Native.Layouts.Options)));

    /// <summary>Writes a line to the running session's journal (unless muted).</summary>
    internal static void Journal(string line)
    {
        if (JournalMuted == 0)
            Application.Current?.WriteJournalComment(line, false);
    }
}
