/*
 * Holds an anchor bar's required LENGTH and START_POINT values, both unsigned, so the type itself
 * keeps their verification minimum of 0.
 */
using System.Xml.Serialization;

namespace Jalranix.ZALRERIO.MachineData.UXML;

[UxmlVerification]
public class UxmlAnchorBar
{
    #region properties

    /// <remarks />
    [XmlElement(ElementName = "LENGTH", Order = 0)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0)]
    public uint Length { get; set; }

    /// <remarks />
    [XmlElement(ElementName = "START_POINT", Order = 1)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0)]
    public uint StartPoint { get; set; }

    #endregion properties
}
