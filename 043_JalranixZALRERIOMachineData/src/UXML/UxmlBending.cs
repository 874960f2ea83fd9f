/*
 * Describes a bending as a required DIAMETER followed by one or more SEGMENT elements.
 * XmlSerializer writes the segments as repeated siblings because the list uses XmlElement.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Jalranix.ZALRERIO.MachineData.UXML;

public class UxmlBending : UxmlHookOrBending
{
    #region properties

    /// <remarks />
    [XmlElement(ElementName = "DIAMETER", Order = 0)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 999)]
    public ushort Diameter { get; set; }

    /// <remarks />
    [XmlElement(ElementName = "SEGMENT", Order = 1)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = int.MaxValue)]
    public List<UxmlBendingSegment> Segments { get; set; } = new();

    #endregion properties
}
