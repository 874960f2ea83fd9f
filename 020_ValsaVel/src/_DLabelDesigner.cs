/*
 * Imports the hidden dispatch interface of a label designer control. A host uses it to set the
 * default font, size, colour and styling, pass string sources as IUnknown objects, and forward key
 * presses.
 */
namespace ValsaVel
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("AFCE4983-3953-4A53-9B59-3B5CEDC8D56B"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DLabelDesigner
    {
        /// <summary>
        /// The object is passed as IUnknown, so this declaration does not fix its concrete
        /// interface.
        /// </summary>
        [DispId(3)]
        void SetGenericString([MarshalAs(UnmanagedType.IUnknown)] object pUnk);
        [DispId(4)]
        void SetListOfSizes([MarshalAs(UnmanagedType.IUnknown)] object pUnk);
        [DispId(5)]
        void SetDefaultFont([MarshalAs(UnmanagedType.BStr)] string lpszFontFace);
        [DispId(6)]
        void SetDefaultSize(double dSize);
        [DispId(7)]
        void SetDefaultColor(int colorIdx);
        [DispId(8)]
        void SetGUIIUnits([MarshalAs(UnmanagedType.IUnknown)] object pUnk);
        /// <summary>
        /// Flags such as bEnable, bold, italic and underline are passed as int rather than bool, so
        /// a plain integer is marshalled.
        /// </summary>
        [DispId(9)]
        void Enable(int bEnable);
        /// <summary>
        /// The result comes back through the out parameter ret instead of a return value.
        /// </summary>
        [DispId(10)]
        void ProcessKeyDown(int nCode, out int ret);
        [DispId(11)]
        void SetGenericStringGroups([MarshalAs(UnmanagedType.IUnknown)] object pUnk);
        [DispId(12)]
        void SetObjectTypeKey(int Key);
        [DispId(13)]
        void SetGenericStringForExamples([MarshalAs(UnmanagedType.IUnknown)] object pUnk);
        [DispId(14)]
        void SetBkColor(int color);
        [DispId(15)]
        void SetDefaultBold(int bold);
        /// <summary>
        /// DispIds continue in hexadecimal here: 0x10 and 0x11 are 16 and 17, following 15.
        /// </summary>
        [DispId(0x10)]
        void SetDefaultItalic(int italic);
        [DispId(0x11)]
        void SetDefaultUnderline(int underline);
    }
}
