using System.Collections.Generic;
using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    public class ItReinforcement
    {
        /// <summary>
        /// Each mat is a STEELMAT element placed directly inside this one.
        /// </summary>
        [XmlElement(Order = 0)] public List<ItSteelMat> STEELMAT = new List<ItSteelMat>();
    }
}
