using System.Collections.Generic;
using System.Xml.Serialization;
using CNCExport.Utils;

namespace CNCExport.Entity;

/// <summary>
/// One bar: its start point, rotation about Z and the chain of segments.
/// </summary>
public class CNCBar
{
    /// <summary>
    /// Order values fix the element sequence; XmlSerializer writes and expects the elements in this
    /// order.
    /// </summary>
    [XmlElement(Order = 0)] public int PieceCount { get; set; }

    [XmlElement(Order = 1)] public string SteelQuality { get; set; }

    [XmlIgnore] public double Diameter { get; set; }

    /// <summary>
    /// Written through Util.RoundOrZero with 4 as its second argument; reading the element stores
    /// the value unchanged in Diameter.
    /// </summary>
    [XmlElement("Diameter", Order = 2)] public double DiameterRounded { get => Util.RoundOrZero(Diameter, 4); set => Diameter = value; }

    [XmlIgnore] public double BendingDevice { get; set; }

    [XmlElement("BendingDevice", Order = 3)] public double BendingDeviceRounded { get => Util.RoundOrZero(BendingDevice, 4); set => BendingDevice = value; }

    [XmlIgnore] public double X { get; set; }

    [XmlElement("X", Order = 4)] public double XRounded { get => Util.RoundOrZero(X, 4); set => X = value; }

    [XmlIgnore] public double Y { get; set; }

    [XmlElement("Y", Order = 5)] public double YRounded { get => Util.RoundOrZero(Y, 4); set => Y = value; }

    [XmlIgnore] public double Z { get; set; }

    [XmlElement("Z", Order = 6)] public double ZRounded { get => Util.RoundOrZero(Z, 4); set => Z = value; }

    [XmlIgnore] public double RotZ { get; set; }

    [XmlElement("RotZ", Order = 7)] public double RotZRounded { get => Util.RoundOrZero(RotZ, 4); set => RotZ = value; }

    [XmlIgnore] public ShapeMode ShapeMode { get; set; } = ShapeMode.unset;

    /// <summary>
    /// Written as the enum's integer; on read any int is cast back without a range check.
    /// </summary>
    [XmlElement("ShapeMode", Order = 8)] public int ShapeModeValue { get => (int)ShapeMode; set => ShapeMode = (ShapeMode)value; }

    /// <summary>
    /// Follows XmlSerializer's {Name}Specified rule, so ShapeMode is left out of the XML while it
    /// is unset.
    /// </summary>
    [XmlIgnore] public bool ShapeModeValueSpecified => ShapeMode != ShapeMode.unset;

    /// <summary>
    /// Each segment is its own Segment element with no wrapper.
    /// </summary>
    [XmlElement("Segment", Order = 9)] public List<CNCSegment> segmentList = new List<CNCSegment>();
}
