/*
 * Holds one bending segment's LENGTH, from 0 to 999, and its ANGLE, from -180 to 180. The angle is
 * a signed short so that negative values can be stored.
 */
using System.Xml.Serialization;

namespace Jalranix.ZALRERIO.MachineData.UXML;

[UxmlVerification]
public class UxmlBendingSegment
{
    #region properties

    /// <remarks />
    [XmlElement(ElementName = "LENGTH", Order = 0)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 999)]
    public ushort Length { get; set; }

    /// <remarks />
    [XmlElement(ElementName = "ANGLE", Order = 1)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = -180, MaxValue = 180)]
    public short Angle { get; set; }

    #endregion properties
}
