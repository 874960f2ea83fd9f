/*
 * Static queries for whether each docked pane is displayed: every method fetches the main window
 * info, hands it to its own Module1 accessor, and treats the byte at the returned address as a
 * flag.
 */
using System.Runtime.InteropServices;
using Native.Layouts;

namespace UIFrameworkServices;

public class DockPaneService
{
    /// <summary>
    /// Any nonzero byte means true; U1 marshaling returns the result to native callers as a single
    /// byte.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static bool displayProjectBrowser()
    {
        return *(byte*)Module1.cjc(Module1.getMainWindowInfo()) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static bool displaySystemNavigator()
    {
        return *(byte*)Module1.cjd(Module1.getMainWindowInfo()) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static bool displayPropertiesPalette()
    {
        return *(byte*)Module1.cje(Module1.getMainWindowInfo()) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static bool displayFabricationPartBrowser()
    {
        return *(byte*)Module1.cjf(Module1.getMainWindowInfo()) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static bool displayPnIdModelerBrowser()
    {
        return *(byte*)Module1.cjg(Module1.getMainWindowInfo()) != 0;
    }
}
