/*
 * Serializes one material layer: a required enum type, thickness, quality text, density and
 * volume, plus optional info text and an extension, under the ID attribute from the base class.
 * TYPE is carried as a byte through TypeCode. Unlike the optional elements it has no Specified
 * property, so it is always written, even for enum value 0.
 */
using System;
using System.ComponentModel;
using Jalranix.ZALRERIO.MachineData.UXML;
using System.Xml.Serialization;

namespace Jalranix.ZALRERIO.MachineData.UXML;

[UxmlVerification()]
public class UxmlLayer : UxmlNodeWithId
{
	[XmlElement(ElementName = "TYPE", Order = 0)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0.0, MaxValue = 2.0)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte TypeCode
	{
		get
		{
			return (byte)Type;
		}
		set
		{
			// Bytes not defined in UxmlLayerType make deserialization fail here rather than store
			// an unnamed enum value.
			if (!Enum.IsDefined(typeof(UxmlLayerType), value))
			{
				throw new InvalidOperationException("Undefined LayerType");
			}
			Type = (UxmlLayerType)value;
		}
	}

	[XmlIgnore]
	public UxmlLayerType Type { get; set; }

	[XmlElement(ElementName = "THICKNESS", Order = 1)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0.0, MaxValue = 999.0)]
	public ushort Thickness { get; set; }

	[XmlElement(ElementName = "QUALITY", Order = 2)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinLength = 1, MaxLength = 20L)]
	public string Quality { get; set; }

	[XmlElement(ElementName = "DENSITY", Order = 3)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0.0, MaxValue = 9.999)]
	public double Density { get; set; }

	[XmlElement(ElementName = "VOLUME", Order = 4)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0.0, MaxValue = 99999.9)]
	public double Volume { get; set; }

	[XmlElement(ElementName = "INFO", Order = 5)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MaxLength = 20L)]
	public string Info { get; set; }

	/// <summary>
	/// Null and empty strings both leave INFO out.
	/// </summary>
	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool InfoSpecified => !string.IsNullOrEmpty(Info);

	[XmlElement(ElementName = "EXTENSION", Order = 6)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
	public UxmlExtension Extension { get; set; }

	/// <summary>
	/// A null Extension, or one whose HasValues is false, is not written.
	/// </summary>
	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool ExtensionSpecified => Extension?.HasValues ?? false;
}
