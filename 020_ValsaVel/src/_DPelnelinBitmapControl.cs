/*
 * Declares a hidden dispatch interface for a bitmap control. Through it, managed code can query
 * the image size, resize the image, load a picture and switch a frame on or off, all through
 * late-bound calls by dispatch id.
 */
namespace ValsaVel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("30E1DC7A-6136-4898-8D30-9087D945DFF0"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    public interface _DAstBitmapControl
    {
        /// <summary>
        /// Both sizes are passed by reference so the control can write the image dimensions back
        /// into the caller's variables.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetImageSize(ref int width, ref int height);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        void ResizeBitmap(int width, int height, bool bPreserveRatio);
        /// <summary>
        /// Both strings pass by reference as BSTRs, so the control can replace the caller's values.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetPicture([MarshalAs(UnmanagedType.BStr)] ref string pbstrFullPathOrResId, [MarshalAs(UnmanagedType.BStr)] ref string pbstrDllNameWithoutExtension);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        void SetHasFrame(bool newValue);
    }
}
