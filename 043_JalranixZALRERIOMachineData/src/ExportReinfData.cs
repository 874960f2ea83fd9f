/*
 * Records, for one Revit element id, which export form it was given; the zero default is None.
 */
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.MachineData
{
    struct ExportReinfData
    {
        internal enum ExportType
        {
            None,
            AsRodstock,
            AsFreeForm,
            AsCFS,
            AsExtIron,
            AsGirder,
            AsMountPart,
            AsFailure,
        }

        public ElementId Id;
        public ExportType ExportedAs;
    }
}
