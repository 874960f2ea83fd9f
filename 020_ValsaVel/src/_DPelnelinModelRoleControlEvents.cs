/*
 * Declares the dispatch interface on which a model role control raises SelChange, under dispatch
 * id 1. The event passes the name as a BSTR, which arrives as a managed string.
 */
namespace ValsaVel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("432B184B-B6C5-4FAE-8DC8-2D1F87B73D4E"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DAstModelRoleControlEvents
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        void SelChange([MarshalAs(UnmanagedType.BStr)] string name);
    }
}
