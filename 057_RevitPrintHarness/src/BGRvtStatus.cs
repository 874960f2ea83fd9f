using Revit.PrintHarness.PHUtility;

namespace Revit.PrintHarness
{
    // Define the status of background Revit process
    public enum BGRvtStatus : int
    {
        // no BG Revit Process
        Closed = 0,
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
    /// <summary>
    /// Handles a received message and returns a string in reply.
    /// </summary>
    public delegate string MessageReceivedDelegate(ReceiveMessage msg);
    /// <summary>
    /// Handles a posted message together with its text.
    /// </summary>
    public delegate void PostMessageReceivedDelegate(PostMessage msg, string text);
}
