using System.Xml.Serialization;

namespace Jalranix.ZALRERIO.MachineData.UXML
{
  /// <remarks/>
  [UxmlVerification]
  public class UxmlSpotWeld
  {
    /// <remarks/>
    [XmlElement(ElementName = "Y", Order = 0)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = short.MaxValue)]
    public ushort Y { get; set; }

    /// <remarks/>
    [XmlElement(ElementName = "OUTPUT", Order = 1)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 100)]
    public byte Output { get; set; }
  }
}
