using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    public class ItSegment
    {
        /// <summary>
        /// Both values are written as stored, with no rounding.
        /// </summary>
        [XmlElement(Order = 0)] public double LENGTH { get; set; }

        [XmlElement(Order = 1)] public double ANGLE { get; set; }
    }
}
