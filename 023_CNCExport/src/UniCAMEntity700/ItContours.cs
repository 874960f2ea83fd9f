/*
 * XML shapes for contours: ItContours writes one CONTOUR element per contour, and each contour
 * writes all its LINE elements before its ARC elements.
 */
using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    public class ItContour
    {
        [XmlElement(Order = 0)] public System.Collections.Generic.List<ItLine> LINE = new System.Collections.Generic.List<ItLine>();

        [XmlElement(Order = 1)] public System.Collections.Generic.List<ItArc> ARC = new System.Collections.Generic.List<ItArc>();

        /// <summary>
        /// AREA is a plain field excluded from the XML, so it only carries a value in memory.
        /// </summary>
        [XmlIgnore] public double AREA;
    }

    public class ItContours
    {
        [XmlElement(Order = 0)] public System.Collections.Generic.List<ItContour> CONTOUR = new System.Collections.Generic.List<ItContour>();
    }
}
