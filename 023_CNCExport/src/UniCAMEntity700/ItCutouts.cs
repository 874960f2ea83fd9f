/*
 * XML shapes for cutouts: ItCutouts writes one CUTOUT element per cutout, and each cutout gives
 * its AREA first, then its LINE and ARC elements.
 */
#region Namespaces

using System.Xml.Serialization;
using CNCExport.Utils;

#endregion

namespace CNCExport.UniCAMEntity700
{
    public class ItCutout
    {
        [XmlElement(Order = 1)] public System.Collections.Generic.List<ItLine> LINE = new System.Collections.Generic.List<ItLine>();

        [XmlElement(Order = 2)] public System.Collections.Generic.List<ItArc> ARC = new System.Collections.Generic.List<ItArc>();

        [XmlIgnore] public double AREA { get; set; }

        /// <summary>
        /// AREA itself stays unrounded; only the written element goes through Util.RoundOrZero with
        /// 4, and reading sets AREA directly.
        /// </summary>
        [XmlElement("AREA", Order = 0)] public double AREARounded { get => Util.RoundOrZero(AREA, 4); set => AREA = value; }
    }

    public class ItCutouts
    {
        [XmlElement(Order = 0)] public System.Collections.Generic.List<ItCutout> CUTOUT = new System.Collections.Generic.List<ItCutout>();
    }
}
