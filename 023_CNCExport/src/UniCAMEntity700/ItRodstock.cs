using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    public class ItRodstock
    {
        [XmlElement(Order = 0)] public ItCoord COORDS { get; set; }

        /// <summary>
        /// QUALITY defaults to an empty string and is always written. COORDS, TYPE, TERMINAL_HOOK
        /// and BENDING are left out while null.
        /// </summary>
        [XmlElement(Order = 1)] public string QUALITY { get; set; } = "";

        [XmlElement(Order = 2)] public int ANGLE { get; set; }

        [XmlElement(Order = 3)] public int LENGTH { get; set; }

        [XmlElement(Order = 4)] public int DIAMETER { get; set; }

        [XmlElement(Order = 5)] public string TYPE { get; set; }

        [XmlElement(Order = 6)] public int NUMBER { get; set; }

        [XmlElement(Order = 7)] public int PITCH { get; set; }

        [XmlElement(Order = 8)] public ItTerminalHook TERMINAL_HOOK { get; set; }

        [XmlElement(Order = 9)] public ItBending BENDING { get; set; }
    }
}
