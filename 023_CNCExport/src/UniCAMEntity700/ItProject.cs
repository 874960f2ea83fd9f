using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    public class ItProject
    {
        [XmlElement(Order = 0)] public string TEXTLINE { get; set; } = "";

        [XmlElement(Order = 1)] public string TEXTLINE2 { get; set; } = "";

        [XmlElement(Order = 2)] public string TEXTLINE3 { get; set; } = "";

        [XmlElement(Order = 3)] public string TEXTLINE4 { get; set; } = "";

        public ItProject(string textline)
        {
            TEXTLINE = textline;
        }

        /// <summary>
        /// XmlSerializer needs this constructor. All four text lines then stay empty strings and
        /// are still written.
        /// </summary>
        public ItProject()
        {
        }
    }
}
