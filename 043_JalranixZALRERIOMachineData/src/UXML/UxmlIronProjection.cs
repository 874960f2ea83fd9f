/*
 * Holds four optional signed edge offsets: left, right, bottom and top. Each is written only when
 * non-zero, so zero and an absent element read back the same.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Jalranix.ZALRERIO.MachineData.UXML;

[UxmlVerification()]
public class UxmlIronProjection
{
	[XmlElement(ElementName = "LEFT", Order = 0)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
	public int Left { get; set; }

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool LeftSpecified => Left != 0;

	[XmlElement(ElementName = "RIGHT", Order = 1)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
	public int Right { get; set; }

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool RightSpecified => Right != 0;

	[XmlElement(ElementName = "BOTTOM", Order = 2)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
	public int Bottom { get; set; }

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool BottomSpecified => Bottom != 0;

	[XmlElement(ElementName = "TOP", Order = 3)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
	public int Top { get; set; }

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool TopSpecified => Top != 0;

	/// <summary>
	/// Negative offsets count as set, so Left=0, Top=-5 gives true. Only all four being zero gives
	/// false.
	/// </summary>
	public bool HasValues => LeftSpecified || RightSpecified || BottomSpecified || TopSpecified;
}
