/*
 * Delegate type for handlers of the grating control's GratingChange event.
 */
namespace ValsaVel
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void _DAstGratingControlEvents_GratingChangeEventHandler();
}
