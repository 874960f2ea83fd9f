using System;
using System.Xml.Serialization;
using Jalranix.ZALRERIO.MachineData.XML;

namespace Jalranix.ZALRERIO.MachineData.PXML
{
    public class ItAnchorBar : ItPXMLItem
    {
        /// <summary>
        /// A value of -1 marks the type as unset, and the element is written only for values of 0
        /// or more.
        /// </summary>
        [XmlIgnore]
        public bool TypeSpecified => Type > -1;
        /// <summary>
        /// Title: Anchor type
        /// Description: N/A
        /// Rule description: N/A
        /// Default-value: N/A
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public int Type = -1;

        /// <summary>
        /// Title: Length
        /// Description: Length of anchor bar
        /// Rule description: N/A
        /// Default-value: N/A
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public double Length { get; set; }
        /// <summary>
        /// A length not above ItDocument.epsilon is not written, including zero and negative
        /// lengths.
        /// </summary>
        [XmlIgnore]
        public bool LengthSpecified => Length > ItDocument.epsilon;

        /// <summary>
        /// Title: Position
        /// Description: Position on slab where anchor is required
        /// Rule description: N/A
        /// Default-value: N/A
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public double Position = -1;
        /// <summary>
        /// Position defaults to -1 and counts as unset unless it exceeds -1 by more than
        /// ItDocument.epsilon.
        /// </summary>
        [XmlIgnore]
        public bool PositionSpecified => this.Position > -1 + ItDocument.epsilon;

        public ItAnchorBar() : base()
        {
            WBI();
        }
    }
}
