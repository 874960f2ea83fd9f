using System.Collections.Generic;
using System.Xml.Serialization;
using CNCExport.Utils;

namespace CNCExport.Entity;

/// <summary>
/// A concrete body ("lot") or a mounting part of a slab, with its shapes.
/// </summary>
public class CNCOutline
{
    public enum MountPartTypes
    {
        Standard = 0,
        Insulation
    }

    [XmlElement("Type", Order = 0)] public string type { get; set; }

    [XmlElement(Order = 1)] public string Name { get; set; }

    [XmlIgnore] public double Z { get; set; }

    [XmlElement("Z", Order = 2)] public double ZRounded { get => Util.RoundOrZero(Z, 4); set => Z = value; }

    [XmlIgnore] public double Height { get; set; }

    [XmlElement("Height", Order = 3)] public double HeightRounded { get => Util.RoundOrZero(Height, 4); set => Height = value; }

    [XmlIgnore] public double Volume { get; set; }

    [XmlElement("Volume", Order = 4)] public double VolumeRounded { get => Util.RoundOrZero(Volume, 4); set => Volume = value; }

    [XmlIgnore] public bool VolumeRoundedSpecified => Volume != 0;

    [XmlIgnore] public double Weight { get; set; }

    [XmlElement("Weight", Order = 5)] public double WeightRounded { get => Util.RoundOrZero(Weight, 4); set => Weight = value; }

    [XmlIgnore] public bool WeightRoundedSpecified => Weight != 0;

    [XmlElement(Order = 6)] public string ConcreteQuality { get; set; }

    [XmlElement(Order = 7)] public string ConcretingMode { get; set; }

    [XmlElement(Order = 8)] public string MountPartType { get; set; }

    [XmlElement(Order = 9)] public string Layer { get; set; }

    [XmlElement(Order = 10)] public List<CNCShape> Shape = new List<CNCShape>();

    public CNCOutline()
    {
    }

    /// <summary>
    /// A mounting part: a name, its type, the height it starts at, its shapes and its thickness.
    /// </summary>
    public CNCOutline(string name, string sType, double startingHeight, List<CNCShape> shapes, double thickness)
    {
        Name = name;
        type = sType;
        Z = startingHeight;
        Shape = shapes;
        Height = thickness;
    }

    /// <summary>
    /// A concrete body: the height it starts at, its height, volume, unit weight and the layer
    /// (concrete quality) it is made of.
    /// </summary>
    public CNCOutline(string name, string sType, double startingHeight, double height, double volume, double unitWeight, string quality, List<CNCShape> shapes)
    {
        Name = name;
        type = sType;
        Z = startingHeight;
        Height = height;
        Volume = volume;
        Weight = volume * unitWeight;
        ConcreteQuality = quality;
        Layer = quality;
        Shape = shapes;
    }
}
