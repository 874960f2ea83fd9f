/*
 * Declares the dispatch interface on which a checkbox control raises its events. Its single Click
 * event uses dispatch id -600, the standard id reserved for click.
 */
namespace ValsaVel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("74A271AA-92D6-42AE-BA00-5EDB2C1326AA"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _DAstCheckBoxControlEvents
    {
        [DispId(-600), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Click();
    }
}
