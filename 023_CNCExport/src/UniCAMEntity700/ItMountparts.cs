using System.Collections.Generic;
using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    public class ItMountparts
    {
        /// <summary>
        /// Each part is a MOUNTPART element placed directly inside this one.
        /// </summary>
        [XmlElement(Order = 0)] public List<ItMountpart> MOUNTPART = new List<ItMountpart>();
    }
}
