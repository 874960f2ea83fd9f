/*
 * XML shape of a 3D coordinate: X, Y and Z are held as raw doubles. The serializer reads and
 * writes them through the *Rounded properties, whose getters pass each value through
 * Util.RoundOrZero with 4 and whose setters store the read value unchanged.
 */
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using CNCExport.Utils;
using System;


namespace CNCExport.UniCAMEntity700
{
    public class ItCoord
    {
        [XmlIgnore] public double X { get; set; }

        [XmlElement("X", Order = 0)] public double XRounded { get => Util.RoundOrZero(X, 4); set => X = value; }

        [XmlIgnore] public double Y { get; set; }

        [XmlElement("Y", Order = 1)] public double YRounded { get => Util.RoundOrZero(Y, 4); set => Y = value; }

        [XmlIgnore] public double Z { get; set; }

        [XmlElement("Z", Order = 2)] public double ZRounded { get => Util.RoundOrZero(Z, 4); set => Z = value; }

        public ItCoord(double x, double y, double z)
        {
            // Both value constructors round each axis to a whole number before storing it, using
            // Math.Round's default to-even rule, so 12.6 becomes 13 and 2.5 becomes 2;
            // XmlSerializer uses the parameterless constructor.
            X = (int)Math.Round(x);
            Y = (int)Math.Round(y);
            Z = (int)Math.Round(z);
        }

        public ItCoord(XYZ coord)
        {
            X = (int)Math.Round(coord.X);
            Y = (int)Math.Round(coord.Y);
            Z = (int)Math.Round(coord.Z);
        }

        public ItCoord()
        {
        }
    }
}
