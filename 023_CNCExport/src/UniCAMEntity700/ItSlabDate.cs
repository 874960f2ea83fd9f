using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    public class ItSlabDate
    {
        /// <summary>
        /// The string fields default to empty and are always written. The coordinate and part
        /// children are left out while null.
        /// </summary>
        [XmlElement(Order = 0)] public string COMPONENT { get; set; } = "";

        [XmlElement(Order = 1)] public string STOREY { get; set; } = "";

        [XmlElement(Order = 2)] public string DRAWING_NUMBER { get; set; } = "";

        [XmlElement(Order = 3)] public string REVISION_NUMBER { get; set; } = "";

        [XmlElement(Order = 4)] public string SCETCH_DATE { get; set; } = "";

        [XmlElement(Order = 5)] public string CREATOR { get; set; } = "";

        [XmlElement(Order = 6)] public string ELEMENT { get; set; } = "";

        [XmlElement(Order = 7)] public string PRODUCT_ADDITION { get; set; } = "";

        /// <summary>
        /// TRANSPORT_NUMBER, ASSEMBLY_SEQUENCE and THICKNESS are ints, so they are always written,
        /// as 0 when unset.
        /// </summary>
        [XmlElement(Order = 8)] public int TRANSPORT_NUMBER { get; set; }

        [XmlElement(Order = 9)] public int ASSEMBLY_SEQUENCE { get; set; }

        [XmlElement(Order = 10)] public string PILE_LEVEL { get; set; } = "";

        [XmlElement(Order = 11)] public string UNLOADING_TYPE { get; set; } = "";

        [XmlElement(Order = 12)] public string MEANS_OF_TRANSPORT { get; set; } = "";

        [XmlElement(Order = 13)] public int THICKNESS { get; set; }

        /// <summary>
        /// Three separate elements, each holding coordinates rounded to whole units by
        /// ItProjectCoord.
        /// </summary>
        [XmlElement(Order = 14)] public ItProjectCoord PROJECT_COORDS_1 { get; set; }

        [XmlElement(Order = 15)] public ItProjectCoord PROJECT_COORDS_2 { get; set; }

        [XmlElement(Order = 16)] public ItProjectCoord PROJECT_COORDS_3 { get; set; }

        [XmlElement(Order = 17)] public ItSlabdatePart SLABDATE_PART { get; set; }
    }
}
