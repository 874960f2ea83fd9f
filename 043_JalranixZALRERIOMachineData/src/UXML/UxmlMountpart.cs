/*
 * Serializes one mountpart, under the ID attribute from the base class. It has optional type,
 * plot, install and text fields; required area, thickness and coordinates; optional measurements;
 * a required list of line and arc segments; and an optional extension. Enum and bool values travel
 * as numeric Code elements. Optional numbers are left out when zero, and strings when null or
 * empty. SetDimensions derives Length and Width from the segments' bounding boxes, so it needs
 * Segments filled first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Jalranix.ZALRERIO.MachineData.UXML;
using System.Xml.Serialization;

namespace Jalranix.ZALRERIO.MachineData.UXML;

[UxmlVerification()]
public class UxmlMountpart : UxmlNodeWithId, IUxmlObjectWithGeometry
{
	[XmlElement(ElementName = "TYPE", Order = 0)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 99.0)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte TypeCode
	{
		get
		{
			return (byte)Type;
		}
		set
		{
			// Unknown TYPE numbers make deserialization fail. A value of 0 is accepted only if the
			// enum defines it, and it is then not written because TypeCodeSpecified is false.
			if (!Enum.IsDefined(typeof(UxmlMountpartType), value))
			{
				throw new InvalidOperationException("Undefined MountpartType");
			}
			Type = (UxmlMountpartType)value;
		}
	}

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool TypeCodeSpecified => Type != (UxmlMountpartType)0;

	[XmlIgnore]
	public UxmlMountpartType Type { get; set; }

	[XmlElement(ElementName = "NO_PLOT", Order = 1)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 1.0)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte NoPlotCode
	{
		get
		{
			return (byte)(NoPlot ? 1 : 0);
		}
		set
		{
			// Only 1 sets NoPlot; any other byte gives false without an error.
			NoPlot = value == 1;
		}
	}

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool NoPlotCodeSpecified => NoPlot;

	[XmlIgnore]
	public bool NoPlot { get; set; }

	[XmlElement(ElementName = "INSTALL_TYPE", Order = 2)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 3.0)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte InstallTypeCode
	{
		get
		{
			return (byte)InstallType;
		}
		set
		{
			// Applies the same check to INSTALL_TYPE. A defined value of 0 is left out on output
			// by InstallTypeCodeSpecified.
			if (!Enum.IsDefined(typeof(UxmlMountPartInstallType), value))
			{
				throw new InvalidOperationException("Undefined Mountpart-InstallType");
			}
			InstallType = (UxmlMountPartInstallType)value;
		}
	}

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool InstallTypeCodeSpecified => InstallType != (UxmlMountPartInstallType)0;

	[XmlIgnore]
	public UxmlMountPartInstallType InstallType { get; set; }

	[XmlElement(ElementName = "REFERENCE_NUMBER", Order = 3)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MaxLength = 10L)]
	public string ReferenceNumber { get; set; }

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool ReferenceNumberSpecified => !string.IsNullOrEmpty(ReferenceNumber);

	[XmlElement(ElementName = "DESIGNATION", Order = 4)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MaxLength = 40L)]
	public string Designation { get; set; }

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool DesignationSpecified => !string.IsNullOrEmpty(Designation);

	/// <summary>
	/// Written as an INFO wrapper with up to two TEXTLINE children. The wrapper is left out when
	/// the list is empty or null.
	/// </summary>
	[XmlArray(ElementName = "INFO", Order = 5)]
	[XmlArrayItem(ElementName = "TEXTLINE")]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 2, MaxLength = 20L)]
	public List<string> Infos { get; set; } = new List<string>();

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool InfosSpecified => Infos?.Count > 0;

	/// <summary>
	/// AREA, THICKNESS and COORDS have no Specified property, so they are always written, zero
	/// values included.
	/// </summary>
	[XmlElement(ElementName = "AREA", Order = 6)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0.0, MaxValue = 99.999)]
	public double Area { get; set; }

	[XmlElement(ElementName = "THICKNESS", Order = 7)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0.0, MaxValue = 999.0)]
	public ushort Thickness { get; set; }

	[XmlElement(ElementName = "COORDS", Order = 8)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = 1)]
	public UxmlCoordsXYZ_Z32Bit Coordinates { get; set; }

	[XmlElement(ElementName = "IRON_PROJECTION", Order = 9)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 9999.0)]
	public ushort IronProjection { get; set; }

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool IronProjectionSpecified => IronProjection > 0;

	[XmlElement(ElementName = "ANGLE", Order = 10)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 360.0)]
	public ushort Angle { get; set; }

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool AngleSpecified => Angle > 0;

	/// <summary>
	/// SetDimensions overwrites Length and Width, and a zero extent drops the element.
	/// </summary>
	[XmlElement(ElementName = "LENGTH", Order = 11)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 32767.0)]
	public ushort Length { get; set; }

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool LengthSpecified => Length > 0;

	[XmlElement(ElementName = "WIDTH", Order = 12)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 32767.0)]
	public ushort Width { get; set; }

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool WidthSpecified => Width > 0;

	/// <summary>
	/// The element name picks the subclass: LINE reads into UxmlLine2d and ARC into UxmlArc2d. Both
	/// share Order 13, so the XML holds them as one mixed sequence in list order.
	/// </summary>
	[XmlElement(ElementName = "LINE", Type = typeof(UxmlLine2d), Order = 13)]
	[XmlElement(ElementName = "ARC", Type = typeof(UxmlArc2d), Order = 13)]
	[UxmlVerification(MinOccurs = 1, MaxOccurs = int.MaxValue)]
	public List<UxmlGeometry> Segments { get; set; } = new List<UxmlGeometry>();

	[XmlElement(ElementName = "EXTENSION", Order = 14)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
	public UxmlExtension Extension { get; set; }

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool ExtensionSpecified => Extension != null;

	/// <summary>
	/// Folds every segment's bounding box into one. Two lines, (0,0)-(100,50) and (20,-10)-(80,30),
	/// give left 0, right 100, bottom -10 and top 50, so Length is 100 and Width is 60.
	/// </summary>
	internal void SetDimensions()
	{
		// The starting values lie beyond any real coordinate, so the first segment replaces them.
		// With no segments, they are never replaced.
		int left = int.MaxValue;
		int right = int.MinValue;
		int bottom = int.MaxValue;
		int top = int.MinValue;
		foreach (UxmlGeometry segment in Segments)
		{
			segment.GetDimensions(out var minX, out var maxX, out var minY, out var maxY);
			left = Math.Min(left, minX);
			right = Math.Max(right, maxX);
			bottom = Math.Min(bottom, minY);
			top = Math.Max(top, maxY);
		}
		Length = (ushort)(right - left);
		Width = (ushort)(top - bottom);
	}
}
