using System.Collections.Generic;
using System.Xml.Serialization;

namespace CNCExport.Entity;

/// <summary>
/// A steel group: a mesh or loose bars ("none"), with its bars.
/// </summary>
public class CNCSteel
{
    [XmlElement(Order = 0)] public string Type { get; set; }

    [XmlElement(Order = 1)] public string GenericInfo01 { get; set; }

    [XmlElement(Order = 2)] public string MeshType { get; set; }

    [XmlElement("Bar", Order = 3)] public List<CNCBar> Bars = new List<CNCBar>();

    public CNCSteel(List<CNCBar> bars, string type)
    {
        Bars = bars;
        Type = type;
    }

    public CNCSteel()
    {
    }
}
