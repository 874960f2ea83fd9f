/*
 * Declares a hidden dispatch interface for a grating control. It exposes a length and a key value
 * for each label, with the label picked by a GratingControls value. Getters and setters come in
 * pairs, each with its own dispatch id.
 */
namespace ValsaVel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("6BBA2602-9BD8-4306-B5BB-4CB6CE026B68"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    public interface _DAstGratingControl
    {
        [DispId(4), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetLabelLength(GratingControls ctrl);
        /// <summary>
        /// The GratingControls argument chooses which label the key belongs to. In the matching
        /// setter, nNewValue is the replacement value.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetLabelDBKey(GratingControls ctrl);
        [DispId(5), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetLabelLength(GratingControls ctrl, int nNewValue);
        [DispId(3), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetLabelDBKey(GratingControls ctrl, int nNewValue);
    }
}
