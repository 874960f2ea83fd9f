/*
 * Delegate type for handlers of the combo table control's SelChange event.
 */
namespace ValsaVel
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void _DAstComboTableControlEvents_SelChangeEventHandler();
}
