using Revit.PrintHarness.PHUtility;

namespace Revit.PrintHarness
{
    // Define the status of background Revit process
    public enum BGRvtStatus : int
    {
        // no BG Revit Process
        Closed = 0,
        None = Closed,
        // BG Revit Process is starting up
        Starting = 1,
        // BG Revit Process is started
        Started = 2,
        // BG Revit Process crashed when starting or in running and a dialog popped interruptting process
        Crashed = 3,
        // BG Revit Process is restarting
        Restarting = 4
    };

    /// <summary>
    /// Receives the new status of the background process and returns a bool.
    /// </summary>
    public delegate bool BGRvtStatusChanged(BGRvtStatus newStatus);
}
