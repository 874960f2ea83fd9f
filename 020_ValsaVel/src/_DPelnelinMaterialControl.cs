/*
 * Declares a hidden dispatch interface for a material control. Callers can set its grouping role,
 * select an item by a string key, and read back the key of the selected item.
 */
namespace ValsaVel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("9828613E-D802-4FEE-BA18-0D7043745142"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DAstMaterialControl
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        void SetGroupingRole([ComAliasName("ValsaVel.eGroupingRole")] eGroupingRole newGroupingRole);
        /// <summary>
        /// The key is marshalled to the control as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void SelectItemByKey([MarshalAs(UnmanagedType.BStr)] string Key);
        /// <summary>
        /// The selected key comes back as a BSTR, marshalled to a managed string.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string getSelectedItemKey();
    }
}
