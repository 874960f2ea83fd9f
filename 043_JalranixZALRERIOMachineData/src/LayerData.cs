using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// One concrete layer (part) of an element as the CAM files list it: thickness (m), net
    /// volume (dm³), unit weight, material and part type (2 precast, 0 concealed or invalid).
    /// </summary>
    public class LayerData
    {
        public RevitElement<Part> Part { get; set; }

        public double Thickness { get; set; }

        public Material Material { get; set; }

        public string MaterialName => Material?.Name ?? string.Empty;

        public double Volume { get; set; }

        public double UnitWeight { get; set; }

        public int PartType { get; set; }

        public bool IsInvalid { get; set; }
    }
}
