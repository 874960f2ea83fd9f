using System;
using System.Xml.Serialization;
using Autodesk.Revit.DB;

namespace CNCExport.UniCAMEntity700
{
    public class ItProjectCoord
    {
        [XmlElement(Order = 0)] public int X { get; set; }

        [XmlElement(Order = 1)] public int Y { get; set; }

        [XmlElement(Order = 2)] public int Z { get; set; }

        public ItProjectCoord(XYZ point)
        {
            // Rounded to whole units. Math.Round rounds halves to even, so 2.5 gives 2 and 3.5
            // gives 4.
            X = (int)Math.Round(point.X);
            Y = (int)Math.Round(point.Y);
            Z = (int)Math.Round(point.Z);
        }

        public ItProjectCoord()
        {
        }
    }
}
