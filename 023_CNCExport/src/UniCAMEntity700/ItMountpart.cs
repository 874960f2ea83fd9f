using System.Xml.Serialization;
using Autodesk.Revit.DB;
using CNCExport.UniCAMEntity700.Information;

namespace CNCExport.UniCAMEntity700
{
    public class ItMountpart
    {
        [XmlElement(Order = 0)] public string REFERENCE_NUMBER { get; set; }

        [XmlElement(Order = 1)] public string TYPE { get; set; }

        [XmlElement(Order = 2)] public string DESIGNATION { get; set; }

        [XmlElement(Order = 3)] public ItCoord COORDS { get; set; }

        [XmlElement(Order = 4)] public int LENGTH { get; set; }

        [XmlElement(Order = 5)] public int WIDTH { get; set; }

        [XmlElement(Order = 6)] public int THICKNESS { get; set; }

        [XmlElement(Order = 7)] public double AREA { get; set; }

        [XmlElement(Order = 8)] public int ANGLE { get; set; }

        [XmlElement(Order = 9)] public int IRON_PROJECTION { get; set; }

        [XmlElement(Order = 10)] public ItInfo INFO { get; set; }

        [XmlElement(Order = 11)] public ItContour CONTOUR { get; set; }

        /// <summary>
        /// The four corners of the part's footprint (mm), in outline order.
        /// </summary>
        [XmlIgnore] public XYZ pt1 { get; set; }

        /// <summary>
        /// The corners are for code only. XmlIgnore keeps them out of the XML, which carries COORDS
        /// and CONTOUR instead.
        /// </summary>
        [XmlIgnore] public XYZ pt2 { get; set; }

        [XmlIgnore] public XYZ pt3 { get; set; }

        [XmlIgnore] public XYZ pt4 { get; set; }

        public void setType(string type)
        {
            TYPE = type;
        }

        /// <summary>
        /// Sets the footprint corners, the part's position (its first corner) and the closed
        /// contour pt1→pt2→pt3→pt4→pt1.
        /// </summary>
        public void InitGeometry(XYZ p1, XYZ p2, XYZ p3, XYZ p4)
        {
            pt1 = p1;
            pt2 = p2;
            pt3 = p3;
            pt4 = p4;
            COORDS = new ItCoord(p1);
            // A new contour on each call, so calling again replaces the outline instead of adding
            // to it.
            CONTOUR = new ItContour();
            // Four lines, with the last one returning to p1, so the outline is closed. The corner
            // order sets the winding direction.
            CONTOUR.LINE.Add(new ItLine(new ItPoint(p1), new ItPoint(p2)));
            CONTOUR.LINE.Add(new ItLine(new ItPoint(p2), new ItPoint(p3)));
            CONTOUR.LINE.Add(new ItLine(new ItPoint(p3), new ItPoint(p4)));
            CONTOUR.LINE.Add(new ItLine(new ItPoint(p4), new ItPoint(p1)));
        }
    }
}
