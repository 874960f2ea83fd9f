using System.Collections.Generic;
using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    public class ItSlabdatePart
    {
        [XmlElement(Order = 0)] public string PRODUCT { get; set; }

        [XmlElement(Order = 1)] public double ELEMENT_AREA { get; set; }

        [XmlElement(Order = 2)] public double ELEMENT_WEIGHT { get; set; }

        [XmlElement(Order = 3)] public int PRODUCTION_THICKNESS { get; set; }

        /// <summary>
        /// LAYER elements repeat inline, and Order pins them between PRODUCTION_THICKNESS and
        /// MAX_LENGTH.
        /// </summary>
        [XmlElement(Order = 4)] public List<ItLayer> LAYER = new List<ItLayer>();

        [XmlElement(Order = 5)] public int MAX_LENGTH { get; set; }

        [XmlElement(Order = 6)] public int MAX_WIDTH { get; set; }

        [XmlElement(Order = 7)] public ItIronProjection IRON_PROJECTION { get; set; }

        /// <summary>
        /// ZERO_OFFSET and the container elements after it are left out of the XML while they are
        /// null.
        /// </summary>
        [XmlElement(Order = 8)] public ItPoint ZERO_OFFSET { get; set; }

        [XmlElement(Order = 9)] public ItContours CONTOURS { get; set; }

        [XmlElement(Order = 10)] public ItCutouts CUTOUTS { get; set; }

        [XmlElement(Order = 11)] public ItMountparts MOUNTPARTS { get; set; }

        [XmlElement(Order = 12)] public ItRodstocks RODSTOCKS { get; set; }

        [XmlElement(Order = 13)] public ItReinforcement REINFORCEMENT { get; set; }
    }
}
