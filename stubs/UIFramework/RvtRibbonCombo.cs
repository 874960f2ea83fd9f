// Stand-in for the host UI framework's ribbon combo box (UIFramework.RvtRibbonCombo): the ribbon
// library's combo box as the host's ribbon shows it.
namespace UIFramework
{
    public class RvtRibbonCombo : Autodesk.Windows.RibbonCombo
    {
    }
}
