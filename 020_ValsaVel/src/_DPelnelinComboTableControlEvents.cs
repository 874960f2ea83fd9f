/*
 * Declares the dispatch interface through which a combo table control raises its one event,
 * SelChange, under dispatch id 7, with no arguments.
 */
namespace ValsaVel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("8ADD9221-9FB4-4C31-BDFA-3B81983C0DEB"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DAstComboTableControlEvents
    {
        [DispId(7), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SelChange();
    }
}
