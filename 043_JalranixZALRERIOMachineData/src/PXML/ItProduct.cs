using System.Collections.Generic;
using System.Xml.Serialization;
using Jalranix.ZALRERIO.MachineData.XML;

namespace Jalranix.ZALRERIO.MachineData.PXML
{
    /// <summary>
    /// One precast product: its type, production number, thickness, position and project
    /// coordinates (P1 start, P2 along the span, P3 along the shifting direction) and its slabs.
    /// </summary>
    public class ItProduct : ItPXMLItem
    {
        [XmlElement(Order = 0)] public string ProductType { get; set; }
        [XmlElement(Order = 1)] public string ElementNo { get; set; }
        [XmlElement(Order = 2)] public double TotalThickness { get; set; }
        [XmlElement(Order = 3)] public int Position { get; set; }
        [XmlElement(Order = 4)] public double P1X { get; set; }
        [XmlElement(Order = 5)] public double P1Y { get; set; }
        [XmlElement(Order = 6)] public double P1Z { get; set; }
        [XmlElement(Order = 7)] public double P2X { get; set; }
        [XmlElement(Order = 8)] public double P2Y { get; set; }
        [XmlElement(Order = 9)] public double P2Z { get; set; }
        [XmlElement(Order = 10)] public double P3X { get; set; }
        [XmlElement(Order = 11)] public double P3Y { get; set; }
        [XmlElement(Order = 12)] public double P3Z { get; set; }
        [XmlElement(Order = 13)] public double DoubleWallsGap { get; set; }
        /// <summary>
        /// A gap not above ItDocument.epsilon is not written at all.
        /// </summary>
        [XmlIgnore] public bool DoubleWallsGapSpecified => DoubleWallsGap > ItDocument.epsilon;
        [XmlElement("Slab", Order = 14)] public List<ItSlab> slabList { get; set; } = new List<ItSlab>();

        public ItProduct()
        {
            WBI();
        }

        /// <summary>
        /// With null projectCoordinates, P1 to P3 keep their previous values, which are zero on a
        /// new product.
        /// </summary>
        public void Initialize(string productType, string elementNo, double totalThickness, int position, ProjectCoordinates projectCoordinates)
        {
            ProductType = productType;
            ElementNo = elementNo;
            TotalThickness = totalThickness;
            Position = position;
            // P1 is the origin, P2 the X point and P3 the Y point of the project coordinates.
            if (projectCoordinates != null)
            {
                P1X = projectCoordinates.Origin.x; P1Y = projectCoordinates.Origin.y; P1Z = projectCoordinates.Origin.z;
                P2X = projectCoordinates.XPoint.x; P2Y = projectCoordinates.XPoint.y; P2Z = projectCoordinates.XPoint.z;
                P3X = projectCoordinates.YPoint.x; P3Y = projectCoordinates.YPoint.y; P3Z = projectCoordinates.YPoint.z;
            }
        }

        internal void convertUnits()
        {
            if (!MarkConverted())
            {
                return;
            }
            // Every length, including all three project points, goes from feet to mm. Position is
            // a count and stays unscaled.
            TotalThickness *= ItDocument.FeetToMm;
            DoubleWallsGap *= ItDocument.FeetToMm;
            P1X *= ItDocument.FeetToMm; P1Y *= ItDocument.FeetToMm; P1Z *= ItDocument.FeetToMm;
            P2X *= ItDocument.FeetToMm; P2Y *= ItDocument.FeetToMm; P2Z *= ItDocument.FeetToMm;
            P3X *= ItDocument.FeetToMm; P3Y *= ItDocument.FeetToMm; P3Z *= ItDocument.FeetToMm;
            // Slabs are converted after the product's own fields. Each slab applies its own
            // MarkConverted check.
            foreach (ItSlab slab in slabList)
            {
                slab.convertUnits();
            }
        }
    }
}
