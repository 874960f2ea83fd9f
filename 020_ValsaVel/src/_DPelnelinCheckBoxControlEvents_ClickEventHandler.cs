/*
 * Delegate type for handlers of the checkbox control's Click event.
 */
namespace ValsaVel
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void _DAstCheckBoxControlEvents_ClickEventHandler();
}
