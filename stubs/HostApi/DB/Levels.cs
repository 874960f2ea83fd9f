// Stand-in for the host API's Level and Material elements.
namespace Autodesk.Revit.DB
{
    public class Level : Element
    {
        public double Elevation { get; set; }
        public double ProjectElevation => Elevation;
    }

    public class Material : Element
    {
        public string MaterialClass { get; set; } = string.Empty;
        public string MaterialCategory { get; set; } = string.Empty;
        /// <summary>The element holding the material's structural asset (invalid when it has none).</summary>
        public ElementId StructuralAssetId { get; set; } = ElementId.InvalidElementId;
    }
}
