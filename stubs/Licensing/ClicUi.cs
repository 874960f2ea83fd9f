// Stand-in for the licensing client's user interface (ClicUi): the native side queues a request to
// show the licensing dialog and the UI thread fires it. The stand-in shows no dialog: it raises
// DisplayClicUi to whoever listens and counts the requests. It grants nothing.
using System;

public class ClicUi
{
    private static readonly ClicUi s_instance = new ClicUi();

    public static ClicUi Instance() => s_instance;

    /// <summary>How many times the licensing dialog was asked for.</summary>
    public int DisplayRequests { get; private set; }

    public event EventHandler DisplayClicUi;

    public void FireDisplayClicUi()
    {
        DisplayRequests++;
        DisplayClicUi?.Invoke(this, EventArgs.Empty);
    }
}
