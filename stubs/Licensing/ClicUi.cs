// Stand-in for the licensing client's user interface (ClicUi): the native side queues a request to
// show the licensing dialog and the UI thread fires it. The stand-in has no licensing dialog and
// grants nothing: the request is dropped.
public class ClicUi
{
    private static readonly ClicUi s_instance = new ClicUi();

    public static ClicUi Instance() => s_instance;

    public void FireDisplayClicUi()
    {
    }
}
