/*
 * XML shape of a hook: a FORM string and five integer dimensions, written in a fixed order.
 */
using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
	public class ItHook
	{
        public ItHook(){
			// The serializer builds objects through this constructor, so a hook read without a
			// FORM element keeps "000".
			FORM = "000";
		}
        [XmlElement (Order = 0)]public string FORM { get; set; }
		
        [XmlElement (Order = 1)]public int LENGTH_1 { get; set; }

        [XmlElement (Order = 2)]public int LENGTH_2 { get; set; }

        [XmlElement (Order = 3)]public int LENGTH_3 { get; set; }

        [XmlElement (Order = 4)]public int HEIGHT { get; set; }

        [XmlElement (Order = 5)]public int ANGLE { get; set; }
	}
}
