/*
 * Declares the bolt standards control's event interface, which has six parameterless notifications
 * with DispIds one through six, and one managed delegate for each event.
 */
namespace ValsaVel
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("8BDCF330-0B41-4FFF-9167-E0867E93BBB9"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComImport]
    public interface _DBoltStandardsEvents
    {
        /// <summary>
        /// None of the events carries arguments, so a sink learns only which property group
        /// changed.
        /// </summary>
        [DispId(1)]
        void BoltStandardChanged();
        [DispId(2)]
        void BoltMaterialChanged();
        [DispId(3)]
        void BoltSetChanged();
        [DispId(4)]
        void BoltDiameterChanged();
        [DispId(5)]
        void BoltChanged();
        [DispId(6)]
        void AnchorLengthChanged();
    }

    /// <summary>
    /// These delegates are hidden from COM and listed alphabetically rather than in DispId order.
    /// Each matches the empty signature of its event.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DBoltStandardsEvents_AnchorLengthChangedEventHandler();

    [ComVisible(false)]
    public delegate void _DBoltStandardsEvents_BoltChangedEventHandler();

    [ComVisible(false)]
    public delegate void _DBoltStandardsEvents_BoltDiameterChangedEventHandler();

    [ComVisible(false)]
    public delegate void _DBoltStandardsEvents_BoltMaterialChangedEventHandler();

    [ComVisible(false)]
    public delegate void _DBoltStandardsEvents_BoltSetChangedEventHandler();

    [ComVisible(false)]
    public delegate void _DBoltStandardsEvents_BoltStandardChangedEventHandler();
}
