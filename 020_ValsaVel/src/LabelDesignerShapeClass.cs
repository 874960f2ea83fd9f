/*
 * Declares a managed class for a COM control whose methods have no managed bodies. The runtime
 * routes each call to the COM object, matched by its dispatch id. The class implements the
 * dispatch interface, the coclass interface and the event interface, so callers can both invoke
 * the control's methods and subscribe to its events through this one type.
 */
namespace ValsaVel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// With the class interface set to None, no managed class interface is generated. The event
    /// source names the events dispinterface, and its events reach managed handlers through the
    /// event interface.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl), Guid("96A00BF4-262B-4AF7-A193-E3D977FCE75F"), ComSourceInterfaces("ValsaVel._DLabelDesignerShapeEvents\0\0")]
    public class LabelDesignerShapeClass : _DLabelDesignerShape, LabelDesignerShape, _DLabelDesignerShapeEvents_Event
    {
        /// <summary>
        /// The int result is the COM method's own return value, passed through without an exception
        /// on failure. The aliases mark cx and cy as sizes in pixels.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        public virtual extern int SetSize([ComAliasName("stdole.OLE_XSIZE_PIXELS")] int cx, [ComAliasName("stdole.OLE_YSIZE_PIXELS")] int cy);
        /// <summary>
        /// These parameterless methods take no data and return nothing, so each one acts only on
        /// the control itself, selected by its dispatch id.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        public virtual extern void bold();
        [DispId(14), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Function();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)]
        public virtual extern void color();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        public virtual extern void italic();
        [DispId(11), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Face();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        public virtual extern void Size();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(13)]
        public virtual extern void Token();
    }
}
