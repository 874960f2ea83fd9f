using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    public class ItLine
    {
        [XmlElement(Order = 0)] public ItPoint START { get; set; }

        [XmlElement(Order = 1)] public ItPoint END { get; set; }

        /// <summary>
        /// Each line gets its own ATTRIBUTES object when it is created, so the element is always
        /// written.
        /// </summary>
        [XmlElement(Order = 2)] public ItAttribute ATTRIBUTES = new ItAttribute();

        public ItLine(ItPoint start, ItPoint end)
        {
            START = start;
            END = end;
        }

        public ItLine()
        {
        }
    }
}
