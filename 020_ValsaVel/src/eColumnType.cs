/*
 * Lists eight column editor kinds, numbered 0 to 7 in declaration order.
 */
namespace ValsaVel
{
    public enum eColumnType
    {
        kEditBox,
        kListBox,
        kComboBox,
        kCheckBox,
        kProfileEdit,
        kButton,
        kWeldEdit,
        kCrumbCombo
    }
}
