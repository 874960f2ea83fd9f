using System.Collections.Generic;
using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    public class ItRodstocks
    {
        /// <summary>
        /// Each rodstock is a RODSTOCK element placed directly inside this one.
        /// </summary>
        [XmlElement(Order = 0)] public List<ItRodstock> RODSTOCK = new List<ItRodstock>();
    }
}
