/*
 * XML shape of one layer: type, integer thickness, quality, density, volume and info text, in that
 * element order.
 */
using System.Xml;
using System.Xml.Serialization;
using CNCExport.Utils;

namespace CNCExport.UniCAMEntity700
{
    public class ItLayer
    {
        [XmlElement(Order = 0)] public string TYPE { get; set; }

        [XmlElement(Order = 1)] public int THICKNESS { get; set; }

        [XmlElement(Order = 2)] public string QUALITY { get; set; }

        /// <summary>
        /// DENSITY and VOLUME keep full precision in memory; only the written DENSITY and VOLUME
        /// elements pass through Util.RoundOrZero with 4.
        /// </summary>
        [XmlIgnore] public double DENSITY { get; set; }
        
        [XmlElement("DENSITY",Order = 3)] public double DENSITYRounded { get => Util.RoundOrZero(DENSITY, 4);  set => DENSITY = value;}

        [XmlIgnore] public double VOLUME { get; set; }
        
        [XmlElement("VOLUME",Order = 4)] public double VOLUMERounded { get => Util.RoundOrZero(VOLUME, 4);  set => VOLUME = value;}

        [XmlElement(Order = 5)] public string INFO { get; set; }
    }
}
