// Stand-in for the host UI framework's main ribbon (UIFramework.RevitRibbonControl): the ribbon
// library's ribbon control of the host's main window (the session's ribbon).
namespace UIFramework
{
    public class RevitRibbonControl : Autodesk.Windows.RibbonControl
    {
        public static RevitRibbonControl RibbonControl => Autodesk.Windows.ComponentManager.Ribbon as RevitRibbonControl;
    }
}
