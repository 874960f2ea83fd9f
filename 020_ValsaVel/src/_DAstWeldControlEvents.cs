/*
 * Declares the weld control's outgoing event interface and a matching delegate for selection
 * changes that carry a name.
 */
namespace ValsaVel
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("AE1891B7-FA49-4A4E-AA24-51C455CF8B81"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _DAstWeldControlEvents
    {
        [DispId(1)]
        void SelChange([MarshalAs(UnmanagedType.BStr)] string name);
    }

    /// <summary>
    /// The delegate is hidden from COM, and its string parameter is marshalled as a BSTR like
    /// SelChange's.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DAstWeldControlEvents_SelChangeEventHandler([MarshalAs(UnmanagedType.BStr)] string name);
}
