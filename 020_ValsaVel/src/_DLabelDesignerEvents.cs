/*
 * Declares the label designer's event interface, a single text-changed notification without
 * arguments, together with its managed delegate, which is hidden from COM.
 */
namespace ValsaVel
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeLibType(TypeLibTypeFlags.FDispatchable), ComImport, Guid("2D7E932C-4677-4509-880E-C453E83366F8"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DLabelDesignerEvents
    {
        [DispId(1)]
        void OnTextChanged();
    }

    [ComVisible(false)]
    public delegate void _DLabelDesignerEvents_OnTextChangedEventHandler();
}
