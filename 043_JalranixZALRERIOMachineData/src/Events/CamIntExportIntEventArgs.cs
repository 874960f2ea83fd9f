namespace Jalranix.ZALRERIO.MachineData.Events
{
    /// <summary>
    /// Must not be implemented by the host application.
    /// Only to be used inside this DLL.
    /// </summary>
    internal interface ICamExportIntEventArgs : Jalranix.ZALRERIO.Events.IInternalEventArgs
                                              , Jalranix.ZALRERIO.Events.ICancelableIntEventArgs
    {
        ICamExportIntOptions Options { get; }

        CamIntExportStatus Status { get; }
    }

    /// <summary>
    /// None is 0 and so is the default until an outcome is set. User and event cancellation are
    /// separate outcomes.
    /// </summary>
    internal enum CamIntExportStatus
    {
        None,
        Success,
        Completed = Success,
        Skipped,
        Failed,
        UserCanceled,
        EventCanceled,
    }
}
