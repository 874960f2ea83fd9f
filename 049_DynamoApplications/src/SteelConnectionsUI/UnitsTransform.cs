using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.Revit.DB;

namespace Autodesk.SteelConnectionsUI
{
    /// <summary>The steel units that match a host document's length unit.</summary>
    internal static class UnitsTransform
    {
        internal static UnitsSet GetUnitsSet(Document doc)
        {
            ForgeTypeId length = doc.GetUnits().GetFormatOptions(SpecTypeId.Length).GetUnitTypeId();
            // The number of millimetres in one document length unit: 25.4 for inches, 1 for
            // millimetres.
            double mmPerUnit = UnitUtils.Convert(1.0, length, UnitTypeId.Millimeters);
            return new UnitsSet(length.TypeId, mmPerUnit);
        }
    }
}
