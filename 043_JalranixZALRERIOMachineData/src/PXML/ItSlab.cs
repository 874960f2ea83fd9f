using System.Collections.Generic;
using System.Xml.Serialization;
using Jalranix.ZALRERIO.MachineData.XML;

namespace Jalranix.ZALRERIO.MachineData.PXML
{
    /// <summary>
    /// One slab (shell) of a product: its sizes, concrete, its outlines (lots, mounting parts)
    /// and its steel.
    /// </summary>
    public class ItSlab : ItPXMLItem
    {
        [XmlElement(Order = 0)] public string PartType { get; set; }
        [XmlElement(Order = 1)] public double SlabArea { get; set; }
        [XmlElement(Order = 2)] public double SlabWeight { get; set; }
        [XmlElement(Order = 3)] public double MaxLength { get; set; }
        [XmlElement(Order = 4)] public double MaxWidth { get; set; }
        [XmlElement(Order = 5)] public double ProductionThickness { get; set; }
        [XmlElement(Order = 6)] public double NetConcreteVolume { get; set; }
        [XmlElement(Order = 7)] public string Material { get; set; }
        [XmlElement(Order = 8)] public double Density { get; set; }
        [XmlElement(Order = 9)] public string GenericInfo01 { get; set; }
        [XmlElement(Order = 10)] public string GenericInfo02 { get; set; }
        [XmlElement(Order = 11)] public string GenericInfo03 { get; set; }
        [XmlElement(Order = 12)] public string GenericInfo04 { get; set; }
        /// <summary>
        /// Outlines are written before steel, as set by Order 13 and 14.
        /// </summary>
        [XmlElement("Outline", Order = 13)] public List<ItOutline> outlineList { get; set; } = new List<ItOutline>();
        [XmlElement("Steel", Order = 14)] public List<ItSteel> steelList { get; set; } = new List<ItSteel>();

        public ItSlab()
        {
            WBI();
        }

        internal void convertUnits()
        {
            if (!MarkConverted())
            {
                return;
            }
            // SlabArea goes from square feet to square m. SlabWeight is left as it is.
            SlabArea *= ItDocument.SqFeetToSqM;
            MaxLength *= ItDocument.FeetToMm;
            MaxWidth *= ItDocument.FeetToMm;
            ProductionThickness *= ItDocument.FeetToMm;
            NetConcreteVolume *= ItDocument.CuFeetToCuM;
            // Density is per volume, so it is divided where NetConcreteVolume is multiplied.
            Density /= ItDocument.CuFeetToCuM;
            // Outlines and steel are each converted under their own MarkConverted check.
            foreach (ItOutline outline in outlineList)
            {
                outline.convertUnits();
            }
            foreach (ItSteel steel in steelList)
            {
                steel.convertUnits();
            }
        }
    }
}
