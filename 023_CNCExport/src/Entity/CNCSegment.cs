using System.Xml.Serialization;
using CNCExport.Utils;

namespace CNCExport.Entity;

/// <summary>
/// One leg of a bent bar: its length, bending radius and the bends about Y and X that lead
/// into it.
/// </summary>
public class CNCSegment
{
    [XmlIgnore] public double L { get; set; }

    [XmlElement("L", Order = 0)] public double LRounded { get => Util.RoundOrZero(L, 4); set => L = value; }

    [XmlIgnore] public double R { get; set; }

    [XmlElement("R", Order = 1)] public double RRounded { get => Util.RoundOrZero(R, 4); set => R = value; }

    [XmlIgnore] public double BendY { get; set; }

    [XmlElement("BendY", Order = 2)] public double BendYRounded { get => Util.RoundOrZero(BendY, 4); set => BendY = value; }

    [XmlIgnore] public double RotX { get; set; }

    [XmlElement("RotX", Order = 3)] public double RotXRounded { get => Util.RoundOrZero(RotX, 4); set => RotX = value; }
}
