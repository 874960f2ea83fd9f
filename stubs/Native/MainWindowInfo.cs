// Stand-in for the native main-window information: which dockable browsers and palettes the
// main window shows (one byte each).
using System.Runtime.CompilerServices;

[NativeCppClass]
internal struct MainWindowInfo
{
    internal byte DisplayProjectBrowser;
    internal byte DisplaySystemNavigator;
    internal byte DisplayPropertiesPalette;
    internal byte DisplayFabricationPartBrowser;
    internal byte DisplayPnIdModelerBrowser;
}
