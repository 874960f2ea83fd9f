// Stand-in for the host API's material assets: StructuralAsset and ThermalAsset held by a
// PropertySetElement.
namespace Autodesk.Revit.DB
{
    public class StructuralAsset
    {
        public string Name { get; set; } = string.Empty;
        public double Density { get; set; }
    }

    public class ThermalAsset
    {
        public string Name { get; set; } = string.Empty;
        public double ThermalConductivity { get; set; }
    }
}
