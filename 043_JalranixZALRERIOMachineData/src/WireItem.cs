using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// One wire of a custom fabric sheet as a rod stock: diameter, length, start point, angle,
    /// pitch and spacer, quality and article number (lengths in feet).
    /// </summary>
    public class WireItem
    {
        public double WireDiameter { get; set; }

        public double Length { get; set; }

        public ItGePoint3d StartPoint { get; set; } = new ItGePoint3d();

        public int Angle { get; set; }

        public double Pitch { get; set; }

        public double SpacerStartPoint { get; set; }

        public double SpacerPitch { get; set; }

        public CNCReinforcementType ReinforcementType { get; set; }

        public string SteelQuality { get; set; } = string.Empty;

        public string ArticleNumber { get; set; } = string.Empty;
    }
}
