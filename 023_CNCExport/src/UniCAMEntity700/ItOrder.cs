using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    public class ItOrder
    {
        [XmlElement(Order = 0)] public string ORDER_NO { get; set; } = "";

        [XmlElement(Order = 1)] public ItProject PROJECT { get; set; } = new ItProject();

        [XmlElement(Order = 2)] public ItBuildingSite BUILDING_SITE { get; set; } = new ItBuildingSite();

        [XmlElement(Order = 3)] public ItBuildingOwner BUILDING_OWNER { get; set; } = new ItBuildingOwner();

        /// <summary>
        /// Only SLABDATE has no default. It is left out until set, while the other children are
        /// always written.
        /// </summary>
        [XmlElement(Order = 4)] public ItSlabDate SLABDATE { get; set; }
    }
}
