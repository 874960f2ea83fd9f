using System;
using System.Xml.Serialization;
using Autodesk.Revit.DB;

namespace CNCExport.UniCAMEntity700
{
    public class ItPoint
    {
        [XmlElement(Order = 0)] public int X { get; set; }

        [XmlElement(Order = 1)] public int Y { get; set; }

        /// <summary>
        /// Height of the point (mm); contours are grouped by it, it is not written.
        /// </summary>
        [XmlIgnore] public double Z { get; set; }

        public ItPoint(XYZ point)
        {
            X = (int)Math.Round(point.X);
            Y = (int)Math.Round(point.Y);
            Z = point.Z;
        }

        public ItPoint()
        {
        }
    }
}
