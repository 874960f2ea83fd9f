/*
 * Holds a required X and Y offset pair, each written as its own element and verified to lie in
 * 0..999999; as uint values they are never null, so only the range check can fail.
 */
using System.Xml.Serialization;
using Jalranix.ZALRERIO.MachineData.XML;

namespace Jalranix.ZALRERIO.MachineData.UXML
{
    [UxmlVerification]
    public class UxmlZeroOffset
    {
        /// <summary>
        /// X (1..1)
        /// </summary>
        [XmlElement(ElementName = "X", Order = 0)]
        [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 999999)]
        public uint X { get; set; }

        /// <summary>
        /// Y (1..1)
        /// </summary>
        [XmlElement(ElementName = "Y", Order = 1)]
        [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 999999)]
        public uint Y { get; set; }
    }
}
