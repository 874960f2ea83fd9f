using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    /// <summary>
    /// Every field defaults to an empty string, so each element is written even when never set.
    /// </summary>
    public class ItBuildingOwner
    {
        [XmlElement(Order = 0)] public string NAME { get; set; } = "";

        [XmlElement(Order = 1)] public string STREET { get; set; } = "";

        [XmlElement(Order = 2)] public string POST_CODE { get; set; } = "";

        [XmlElement(Order = 3)] public string PLACE { get; set; } = "";
    }
}
