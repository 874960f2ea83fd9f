namespace Revit.PrintHarness.PHUtility
{
    /// <summary>
    /// Notices the core sends to the controller over the pipe, by name (Enum.ToString). The core
    /// and the controller name the same notice differently, so each core name is the controller's
    /// value under another name: Starting is POST_CORE_STARTUP, Printing is POST_JOB_FIND_ID,
    /// PrintComplete is POST_ALLOW_PRINT_STARTED, PrintError is POST_INVALID_VIEWID, FatalError is
    /// POST_EXU_STOP, ExitProcess is POST_BGCOREEXIT and NoMoreViews is POST_JOB_ALL_COMP.
    /// </summary>
    public enum PostMessage
    {
        POST_CORE_STARTUP,
        POST_JOB_FIND_ID,
        POST_ALLOW_PRINT_STARTED,
        POST_INVALID_VIEWID,
        POST_EXU_STOP,
        POST_BGCOREEXIT,
        POST_JOB_ALL_COMP,
        FinishCore,

        Starting = POST_CORE_STARTUP,
        Printing = POST_JOB_FIND_ID,
        PrintComplete = POST_ALLOW_PRINT_STARTED,
        PrintError = POST_INVALID_VIEWID,
        FatalError = POST_EXU_STOP,
        ExitProcess = POST_BGCOREEXIT,
        NoMoreViews = POST_JOB_ALL_COMP
    }

    /// <summary>
    /// Requests the core sends to the controller, which answers each with a string: GetProject
    /// (RCV_STARTUP) the project path, GetNextView (RCV_GET_PRINT_CMD) the next view's unique id,
    /// GetContinueStatus (RCV_IS_ALLOW_PRINTING) "True" or "False".
    /// </summary>
    public enum ReceiveMessage
    {
        RCV_STARTUP,
        RCV_GET_PRINT_CMD,
        RCV_IS_ALLOW_PRINTING,

        GetProject = RCV_STARTUP,
        GetNextView = RCV_GET_PRINT_CMD,
        GetContinueStatus = RCV_IS_ALLOW_PRINTING
    }

    /// <summary>
    /// Window messages the controller sends to the design application's windows.
    /// </summary>
    public enum WMessages
    {
        WM_CLOSE = 0x0010,
        WM_COMMAND = 0x0111,
        BM_CLICK = 0x00F5
    }

    /// <summary>
    /// The kinds of pop-up window PHCloseDialog looks for.
    /// </summary>
    public enum DialogType
    {
        Win32Dialog,
        RibbonDialog,
        LicenseDialog
    }
}
