/*
 * Imports a hidden IDispatch interface through which managed code drives a weld selection control
 * by integer item keys.
 */
namespace ValsaVel
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("1DCFA644-9428-44B4-930D-CB1ABA8BD352"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DAstWeldControl
    {
        [DispId(2)]
        void SelectItemByKey(int Key);
        /// <summary>
        /// Returns the key of the current selection, the counterpart of SelectItemByKey.
        /// </summary>
        [DispId(3)]
        int getSelectedItemKey();
        [DispId(4)]
        bool IsCombiWelding();
    }
}
