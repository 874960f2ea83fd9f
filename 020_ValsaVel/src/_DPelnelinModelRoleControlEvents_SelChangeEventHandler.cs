/*
 * Delegate type for model role SelChange handlers, taking the name as a string.
 */
namespace ValsaVel
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void _DAstModelRoleControlEvents_SelChangeEventHandler([MarshalAs(UnmanagedType.BStr)] string name);
}
