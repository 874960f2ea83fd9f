/*
 * Serializes one extension-iron record with optional type, count, weight and extension elements,
 * plus the ID attribute from its base class. The enum Type travels as the numeric TypeCode
 * element. Each optional element has a read-only XmlSerializer Specified property that leaves it
 * out of the written XML when it holds its default.
 */
using System;
using System.ComponentModel;
using Jalranix.ZALRERIO.MachineData.UXML;
using System.Xml.Serialization;

namespace Jalranix.ZALRERIO.MachineData.UXML;

[UxmlVerification()]
public class UxmlExtIron : UxmlNodeWithId
{
	[XmlElement(ElementName = "TYPE", Order = 0)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 9.0)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte TypeCode
	{
		get
		{
			return (byte)Type;
		}
		set
		{
			// Numbers not defined in UxmlExtIronType are rejected here, so an XML file with an
			// unknown TYPE value fails to deserialize instead of being stored.
			if (!Enum.IsDefined(typeof(UxmlExtIronType), value))
			{
				throw new InvalidOperationException("Undefined ExtIronType");
			}
			Type = (UxmlExtIronType)value;
		}
	}

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool TypeCodeSpecified => Type != (UxmlExtIronType)0;

	[XmlIgnore]
	public UxmlExtIronType Type { get; set; }

	[XmlElement(ElementName = "NUMBER", Order = 1)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 99999.0)]
	public uint Count { get; set; }

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool CountSpecified => Count != 0;

	[XmlElement(ElementName = "WEIGHT", Order = 2)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 999.999)]
	public double Weight { get; set; }

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool WeightSpecified => Weight.Gt(0.0);

	[XmlElement(ElementName = "EXTENSION", Order = 3)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
	public UxmlExtension Extension { get; set; }

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool ExtensionSpecified => Extension?.HasValues ?? false;
}
