/*
 * Serializes a hook shape as six required elements written in a fixed order: form, three lengths,
 * height and angle.
 */
using System.Xml.Serialization;

namespace Jalranix.ZALRERIO.MachineData.UXML;

[UxmlVerification()]
public class UxmlFlectionHook
{
	/// <summary>
	/// Form is a ushort, but its declared range stops at 999.
	/// </summary>
	[XmlElement(ElementName = "FORM", Order = 0)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0.0, MaxValue = 999.0)]
	public ushort Form { get; set; }

	[XmlElement(ElementName = "LENGTH_1", Order = 1)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0.0, MaxValue = 99999.0)]
	public uint Length1 { get; set; }

	[XmlElement(ElementName = "LENGTH_2", Order = 2)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0.0, MaxValue = 99999.0)]
	public uint Length2 { get; set; }

	[XmlElement(ElementName = "LENGTH_3", Order = 3)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0.0, MaxValue = 99999.0)]
	public uint Length3 { get; set; }

	[XmlElement(ElementName = "HEIGHT", Order = 4)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0.0, MaxValue = 99999.0)]
	public uint Height { get; set; }

	/// <summary>
	/// There are no Specified properties here, so every element is always written, zeros included.
	/// Angle is a byte whose declared range stops at 180, not 255.
	/// </summary>
	[XmlElement(ElementName = "ANGLE", Order = 5)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0.0, MaxValue = 180.0)]
	public byte Angle { get; set; }
}
