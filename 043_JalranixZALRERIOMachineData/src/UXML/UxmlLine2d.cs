/*
 * A straight segment between two required points, with optional edge attributes, that reports its
 * own bounding box through the geometry base.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Jalranix.ZALRERIO.MachineData.UXML;

[UxmlVerification()]
public class UxmlLine2d : UxmlGeometry
{
	[XmlElement(ElementName = "START", Order = 0)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1)]
	public UxmlCoordsXY Start { get; set; }

	[XmlElement(ElementName = "END", Order = 1)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1)]
	public UxmlCoordsXY End { get; set; }

	/// <summary>
	/// Attributes starts as an empty object, yet ATTRIBUTES is written only when at least one flag
	/// is set.
	/// </summary>
	[XmlElement(ElementName = "ATTRIBUTES", Order = 2)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
	public UxmlLineAttributes Attributes { get; set; } = new UxmlLineAttributes();

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool AttributesSpecified => Attributes?.HasValues ?? false;

	/// <summary>
	/// Takes the per-axis min and max of both ends, so Start (10,5) and End (2,8) give X 2..10 and
	/// Y 5..8.
	/// </summary>
	internal override void GetDimensions(out int minX, out int maxX, out int minY, out int maxY)
	{
		minX = Math.Min(Start.X, End.X);
		minY = Math.Min(Start.Y, End.Y);
		maxX = Math.Max(Start.X, End.X);
		maxY = Math.Max(Start.Y, End.Y);
	}
}
