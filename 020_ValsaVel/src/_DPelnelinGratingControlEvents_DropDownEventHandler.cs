/*
 * Delegate type for DropDown handlers, matching the event's show flag and coordinates.
 */
namespace ValsaVel
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void _DAstGratingControlEvents_DropDownEventHandler(int bShow, int x, int y);
}
