// Stand-in for the host API's material assets: StructuralAsset and ThermalAsset held by a
// PropertySetElement.
namespace Autodesk.Revit.DB
{
    public enum StructuralAssetClass { Undefined = 0, Basic, Generic, Metal, Concrete, Wood, Liquid, Gas, Plastic }

    public class StructuralAsset
    {
        public string Name { get; set; } = string.Empty;
        public double Density { get; set; }
        public StructuralAssetClass StructuralAssetClass { get; set; }
        public double MinimumTensileStrength { get; set; }
        public double MinimumYieldStress { get; set; }
        public XYZ YoungModulus { get; set; } = XYZ.Zero;
    }

    public class ThermalAsset
    {
        public string Name { get; set; } = string.Empty;
        public double ThermalConductivity { get; set; }
        public double Density { get; set; }
    }
}
