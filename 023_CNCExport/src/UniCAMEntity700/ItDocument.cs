using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    public class ItDocument
    {
        [XmlElement(Order = 0)] public string VERSION { get; set; }

        public ItDocument(string version)
        {
            VERSION = version;
        }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor.
        /// </summary>
        public ItDocument()
        {
        }
    }
}
