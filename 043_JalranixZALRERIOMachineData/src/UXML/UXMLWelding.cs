/*
 * Describes one girder welding record that is serialized as PROGRAM, DIAMETER, POSITION,
 * TOP_BOTTOM and repeated SPOT_WELD elements. Every element is required, so the class has no
 * Specified properties and writes all of them each time. The two enum values are held in XmlIgnore
 * properties, and XmlSerializer reads and writes them through byte Code properties whose setters
 * reject undefined codes. UxmlVerifier uses the attributes to range-check the numbers and to
 * require at least one spot weld.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Jalranix.ZALRERIO.MachineData.XML;

namespace Jalranix.ZALRERIO.MachineData.UXML
{
    [UxmlVerification]
    public class UxmlWelding
    {
        /// <summary>
        /// Program (1..1)
        /// </summary>
        [XmlElement(ElementName = "PROGRAM", Order = 0)]
        [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 999)]
        public ushort Program { get; set; }

        /// <summary>
        /// Diameter (1..1)
        /// </summary>
        [XmlElement(ElementName = "DIAMETER", Order = 1)]
        [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 999)]
        public ushort Diameter { get; set; }

        /// <summary>
        /// Position (1..1)
        /// 
        /// {CR}
        /// 
        /// 0: LEFT
        /// 1: RIGHT
        /// </summary>
        [XmlElement(ElementName = "POSITION", Order = 2)]
        [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 1)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public byte PositionCode
        {
            get => (byte)Position;
            set
            {
                // Throws on any byte that is not a defined UxmlGirderWeldingPosition, so an
                // unknown POSITION code fails deserialization instead of yielding an out-of-range
                // enum.
                if (!Enum.IsDefined(typeof(UxmlGirderWeldingPosition), value))
                {
                    throw new InvalidOperationException("Undefined Girder Welding Position");
                }

                Position = (UxmlGirderWeldingPosition)value;
            }
        }

        /// <summary>
        /// Position and TopBottom start at their zero members, so a record that never sets them
        /// still passes the 0..1 range check on the Code properties.
        /// </summary>
        [XmlIgnore]
        public UxmlGirderWeldingPosition Position { get; set; }

        /// <summary>
        /// TOP_BOTTOM (1..1)
        /// 
        /// {CR}
        /// 
        /// 0: TOP
        /// 1: BOTTOM
        /// </summary>
        [XmlElement(ElementName = "TOP_BOTTOM", Order = 3)]
        [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 1)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public byte TopBottomCode
        {
            get => (byte)TopBottom;
            set
            {
                // Same guard for the flange: codes outside UxmlGirderWeldingFlange throw.
                if (!Enum.IsDefined(typeof(UxmlGirderWeldingFlange), value))
                {
                    throw new InvalidOperationException("Undefined Girder Welding Flange");
                }

                TopBottom = (UxmlGirderWeldingFlange)value;
            }
        }

        [XmlIgnore]
        public UxmlGirderWeldingFlange TopBottom { get; set; }

        /// <summary>
        /// Spot weld (1..n)
        /// </summary>
        [XmlElement(ElementName = "SPOT_WELD", Order = 4)]
        [UxmlVerification(MinOccurs = 1, MaxOccurs = int.MaxValue)]
        public List<UxmlSpotWeld> SpotWelds { get; set; } = new List<UxmlSpotWeld>();
    }
}
