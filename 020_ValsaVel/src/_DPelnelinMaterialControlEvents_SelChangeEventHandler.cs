/*
 * Delegate type for material SelChange handlers, receiving the name as a string.
 */
namespace ValsaVel
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void _DAstMaterialControlEvents_SelChangeEventHandler([MarshalAs(UnmanagedType.BStr)] string name);
}
