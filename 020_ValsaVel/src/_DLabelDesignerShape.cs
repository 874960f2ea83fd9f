/*
 * Imports a hidden dispatch interface for a label designer shape that is sized in pixels and
 * exposes parameterless styling and content commands.
 */
namespace ValsaVel
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("5863B4CA-A423-468F-8BDF-B56EFCD3EAA3"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _DLabelDesignerShape
    {
        /// <summary>
        /// cx and cy carry the stdole pixel-size aliases, so both are counts in pixels.
        /// </summary>
        [DispId(7)]
        int SetSize([ComAliasName("stdole.OLE_XSIZE_PIXELS")] int cx, [ComAliasName("stdole.OLE_YSIZE_PIXELS")] int cy);
        /// <summary>
        /// These members take and return nothing, so any effect happens inside the control.
        /// </summary>
        [DispId(8)]
        void bold();
        [DispId(9)]
        void italic();
        [DispId(10)]
        void Size();
        [DispId(11)]
        void Face();
        [DispId(12)]
        void color();
        [DispId(13)]
        void Token();
        [DispId(14)]
        void Function();
    }
}
