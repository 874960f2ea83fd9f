/*
 * Holds one vertex for XML export: X, Y, Z and bulge are stored unrounded, and separate properties
 * write X, Y and bulge rounded to four places, while Z is never serialized.
 */
using Autodesk.Revit.DB;
using CNCExport.Utils;
using System.Xml.Serialization;

namespace CNCExport.Entity
{
    public class CNCSVertex
    {
        [XmlIgnore]
        public double X { get; set; }

        /// <summary>
        /// The getter rounds, but the setter stores the value unrounded into X, so deserialization
        /// fills X directly.
        /// </summary>
        [XmlElement("X", Order = 0)]
        public double XRounded { get => Util.RoundOrZero(this.X, 4); set => this.X = value; }

        [XmlIgnore]
        public double Y { get; set; }
        [XmlElement("Y", Order = 1)]
        public double YRounded { get => Util.RoundOrZero(this.Y, 4); set => this.Y = value; }

        [XmlIgnore]
        public double Z { get; set; }

        [XmlIgnore]
        public double Bulge { get; set; }

        [XmlElement("Bulge", Order = 2)]
        public double BulgeRounded { get => Util.RoundOrZero(this.Bulge, 4); set => this.Bulge = value; }

        /// <summary>
        /// XmlSerializer reads this Specified property, so a zero bulge leaves the Bulge element
        /// out.
        /// </summary>
        [XmlIgnore]
        public bool BulgeRoundedSpecified => this.Bulge != 0;

        [XmlElement(Order = 3)]
        public string? LineAttribute { get; set; }

        public CNCSVertex()
        {

        }
        public CNCSVertex(XYZ coordinate, double bulge)
        {
            this.X = coordinate.X;
            this.Y = coordinate.Y;
            this.Z = coordinate.Z;
            // A bulge equal to zero within the Util.DoubleEqual tolerance stays exactly 0, so no
            // Bulge element is written.
            if (Util.DoubleEqual(bulge, 0) == false)
            {
                this.Bulge = bulge;
            }

        }

        public CNCSVertex(XYZ coordinate)
        {
            this.X = coordinate.X;
            this.Y = coordinate.Y;
            this.Z = coordinate.Z;
            // An empty string, unlike null, still writes a LineAttribute element.
            this.LineAttribute = "";
        }
    }
}
