/*
 * Describes a terminal hook as required START and END flection hooks plus an angle written as the
 * ANGLE element, which UxmlVerifier checks against -180..180.
 */
namespace Jalranix.ZALRERIO.MachineData.UXML
{
    using System.Xml.Serialization;

    /// <summary>
    /// Leaving Start or End null fails verification, because MinOccurs 1 rejects a null value
    /// before any nested check runs.
    /// </summary>
    [UxmlVerification]
    public class UxmlTerminalHook : UxmlHookOrBending
    {
        /// <summary>
        /// Start (1..1)
        /// </summary>
        [XmlElement(ElementName = "START", Order = 0)]
        [UxmlVerification(MinOccurs = 1, MaxOccurs = 1)]
        public UxmlFlectionHook Start { get; set; }

        /// <summary>
        /// End (1..1)
        /// </summary>
        [XmlElement(ElementName = "END", Order = 1)]
        [UxmlVerification(MinOccurs = 1, MaxOccurs = 1)]
        public UxmlFlectionHook End { get; set; }

        /// <summary>
        /// Position (1..1)
        /// </summary>
        [XmlElement(ElementName = "ANGLE", Order = 2)]
        [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = -180, MaxValue = 180)]
        public short PositionAngle { get; set; }
    }
}
