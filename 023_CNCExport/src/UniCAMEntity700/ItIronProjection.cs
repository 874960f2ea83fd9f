/*
 * XML shape of four edge values, LEFT, RIGHT, BOTTOM and TOP. Each is stored as a double and
 * written through a getter that applies Util.RoundOrZero with 4.
 */
using System.Xml.Serialization;
using CNCExport.Utils;

namespace CNCExport.UniCAMEntity700
{
	public class ItIronProjection
	{
		[XmlIgnore]public double LEFT { get; set; }

        [XmlElement("LEFT", Order = 0)] public double LEFTRounded { get => Util.RoundOrZero(LEFT, 4); set => LEFT = value;}

        [XmlIgnore]public double RIGHT { get; set; }

        [XmlElement("RIGHT", Order = 1)] public double RIGHTRounded { get => Util.RoundOrZero(RIGHT, 4);  set => RIGHT = value;}

        [XmlIgnore]public double BOTTOM { get; set; }

        [XmlElement("BOTTOM", Order = 2)] public double BOTTOMRounded { get => Util.RoundOrZero(BOTTOM, 4);  set => BOTTOM = value;}

        [XmlIgnore]public double TOP { get; set; }

        [XmlElement("TOP", Order = 3)] public double TOPRounded { get => Util.RoundOrZero(TOP, 4);  set => TOP = value;}

        public ItIronProjection( double l, double r, double b, double t)
        {
            // Each Util.RoundOrZero result is cast to int, which drops any fraction toward zero,
            // so the stored values are whole numbers: 7.9 is stored as 7 and -7.9 as -7.
            LEFT = (int) Util.RoundOrZero(l, 4);
            RIGHT = (int) Util.RoundOrZero(r, 4);
            BOTTOM = (int) Util.RoundOrZero(b, 4);
            TOP = (int) Util.RoundOrZero(t, 4);
        }

        public ItIronProjection()
        {
        }
	}
}
