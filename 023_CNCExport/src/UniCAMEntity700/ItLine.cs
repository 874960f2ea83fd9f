/*
 * XML shapes for an arc and its edge attributes. An ItArc writes its centre point, integer radius,
 * start angle and end angle, then an ATTRIBUTES block of nine integer flags.
 */
using System.Xml.Serialization;
using CNCExport.Utils;

namespace CNCExport.UniCAMEntity700
{
    public class ItArc
    {
        [XmlElement(Order = 0)] public ItPoint COORDS { get; set; }

        [XmlElement(Order = 1)] public int RADIUS { get; set; }

        [XmlElement(Order = 2)] public int START_ANGLE { get; set; }

        [XmlElement(Order = 3)] public int END_ANGLE { get; set; }
        
        /// <summary>
        /// Initialised here so every arc built by either constructor writes an ATTRIBUTES element,
        /// with all zeros unless the flags are set.
        /// </summary>
        [XmlElement(Order = 4)] public ItAttribute ATTRIBUTES = new ItAttribute();

        public ItArc(ItPoint centerpoint, double radius, double startangle, double endangle)
        {
            COORDS = centerpoint;
            // The radius and both angles are cast to int after Util.RoundOrZero, so fractions are
            // lost; a result of 89.7 degrees is stored as 89.
            RADIUS = (int)Util.RoundOrZero(radius, 4);
            START_ANGLE = (int)Util.RoundOrZero(startangle, 4);
            END_ANGLE = (int)Util.RoundOrZero(endangle, 4);
        }

        public ItArc(ItPoint centerpoint, double radius)
        {
            COORDS = centerpoint;
            // This overload describes a full circle: the radius is truncated directly, so 2.9
            // becomes 2, and the angles span 0 to 360.
            RADIUS = (int)radius;
            START_ANGLE = 0;
            END_ANGLE = 360;
            
        }

        public ItArc()
        {
        }
    }

    public class ItAttribute
    {
        [XmlElement(Order = 0)] public int CHAMFER_BELOW { get; set; }

        [XmlElement(Order = 1)] public int CHAMFER_ABOVE { get; set; }

        [XmlElement(Order = 2)] public int SPECIAL_FORMWORK { get; set; }

        [XmlElement(Order = 3)] public int GROUTED_JOINT { get; set; }

        [XmlElement(Order = 4)] public int CURVE_BELOW { get; set; }

        [XmlElement(Order = 5)] public int CURVE_ABOVE { get; set; }

        [XmlElement(Order = 6)] public int TONGUE { get; set; }

        [XmlElement(Order = 7)] public int GROOVE { get; set; }

        [XmlElement(Order = 8)] public int CLEAN_EDGE { get; set; }
    }
}
