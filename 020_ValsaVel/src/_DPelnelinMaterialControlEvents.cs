/*
 * Declares the dispatch interface on which a material control raises its SelChange event. The
 * event passes the name as a BSTR, which arrives as a managed string.
 */
namespace ValsaVel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("1ED58D8E-C456-4BB5-B744-656F26B10A33"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _DAstMaterialControlEvents
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        void SelChange([MarshalAs(UnmanagedType.BStr)] string name);
    }
}
