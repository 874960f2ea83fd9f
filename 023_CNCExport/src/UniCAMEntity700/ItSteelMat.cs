using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    public class ItSteelMat
    {
        [XmlElement(Order = 0)] public ItCoord COORDS { get; set; }

        /// <summary>
        /// TURN and STOP_ON_TURNING_SIDE are ints, so they are always written, as 0 by default.
        /// </summary>
        [XmlElement(Order = 1)] public int TURN { get; set; }

        [XmlElement(Order = 2)] public int STOP_ON_TURNING_SIDE { get; set; }

        [XmlElement(Order = 3)] public string DESIGNATION { get; set; }

        [XmlElement(Order = 4)] public int TYPE { get; set; }

        [XmlElement(Order = 5)] public int MAX_LENGTH { get; set; }

        [XmlElement(Order = 6)] public int MAX_WIDTH { get; set; }

        [XmlElement(Order = 7)] public ItRodstocks RODSTOCKS { get; set; }
    }
}
