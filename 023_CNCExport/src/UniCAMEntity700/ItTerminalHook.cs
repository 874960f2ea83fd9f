using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    public class ItTerminalHook
    {
        /// <summary>
        /// Both hooks exist from construction, so START and END are always written.
        /// </summary>
        [XmlElement(Order = 0)] public ItHook START { get; set; } = new ItHook();

        [XmlElement(Order = 1)] public ItHook END { get; set; } = new ItHook();

        [XmlElement(Order = 2)] public double ANGLE { get; set; }
    }
}
