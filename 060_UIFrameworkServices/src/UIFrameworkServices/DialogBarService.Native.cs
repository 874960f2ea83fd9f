namespace UIFrameworkServices;

public partial class DialogBarService
{
    internal static unsafe ADialogBarWrapper* findDialogBar(string strDialogId)
    {
        // Forwards to Module1 and hands back the pointer it returns unchanged.
        return Module1.findDialogBar(strDialogId);
    }

    internal static unsafe ViewFrameBarWrapper* findViewFrameBar()
    {
        return Module1.findViewFrameBar();
    }

    internal static uint getControlId(string strControlId)
    {
        return Module1.getControlId(strControlId);
    }
}
