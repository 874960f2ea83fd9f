/*
 * XML shape of a bend: an integer DIAMETER element, then one SEGMENT element per list entry with
 * no wrapper element.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace CNCExport.UniCAMEntity700
{
	public class ItBending
	{
        [XmlElement(Order = 0)]public int DIAMETER { get; set; }
        [XmlElement(Order = 1)]public System.Collections.Generic.List<ItSegment>SEGMENT=new System.Collections.Generic.List<ItSegment>();
	}
}
