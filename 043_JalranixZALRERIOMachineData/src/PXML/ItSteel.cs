using System.Xml.Serialization;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.MachineData.XML;

namespace Jalranix.ZALRERIO.MachineData.PXML
{
    /// <summary>
    /// One steel group of a slab (written by SteelGroup.ToPXML), placed at X/Y/Z on the pallet.
    /// </summary>
    public class ItSteel : ItPXMLItem
    {
        [XmlElement(Order = 0)] public string Type { get; set; }
        [XmlElement(Order = 1)] public double X { get; set; }
        [XmlElement(Order = 2)] public double Y { get; set; }
        [XmlElement(Order = 3)] public double Z { get; set; }

        public ItSteel()
        {
            WBI();
        }

        public void TranslateBy(ItGeMatrix3d mat)
        {
            // Unlike ItOutline.TranslateBy, all three coordinates come from one full point
            // transform.
            ItGePoint3d moved = mat * new ItGePoint3d(X, Y, Z);
            X = moved.x;
            Y = moved.y;
            Z = moved.z;
        }

        internal void convertUnits()
        {
            if (!MarkConverted())
            {
                return;
            }
            // Only the position is scaled, from feet to mm; Type is text.
            X *= ItDocument.FeetToMm;
            Y *= ItDocument.FeetToMm;
            Z *= ItDocument.FeetToMm;
        }
    }
}
