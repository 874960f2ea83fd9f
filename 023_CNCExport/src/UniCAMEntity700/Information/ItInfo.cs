using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700.Information
{
    public class ItInfo
    {
        [XmlElement(Order = 0)] public string TEXT { get; set; }

        public ItInfo(string text)
        {
            TEXT = text;
        }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor.
        /// </summary>
        public ItInfo()
        {
        }
    }
}
