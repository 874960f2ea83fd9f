/*
 * Declares a hidden dispatch interface for a model role control. It has the same select-by-key and
 * read-selected-key pair as the material control, plus SetObjectType, which takes an integer
 * object type.
 */
namespace ValsaVel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("D57D8CBF-5EB6-4DB8-B774-C754416C016F"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DAstModelRoleControl
    {
        [DispId(4), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SelectItemByKey([MarshalAs(UnmanagedType.BStr)] string Key);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string getSelectedItemKey();
        /// <summary>
        /// objectType is a plain int, with no enumeration alias declared for it.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetObjectType(int objectType);
    }
}
