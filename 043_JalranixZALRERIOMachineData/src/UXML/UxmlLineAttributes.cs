/*
 * Stores nine yes/no edge flags for a line segment and maps each one to an optional XML element
 * holding 0 or 1. Every flag has the same three parts: a public bool used by code, a hidden byte
 * Code property that XmlSerializer reads and writes, and a Specified property that writes the
 * element only when the flag is true. HasValues lets the owning line omit the whole ATTRIBUTES
 * element when nothing is set.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Jalranix.ZALRERIO.MachineData.UXML;

[UxmlVerification()]
public class UxmlLineAttributes
{
	/// <summary>
	/// The Order values 0 to 8 fix the sequence in which these elements are written.
	/// </summary>
	[XmlElement(ElementName = "CHAMFER_BELOW", Order = 0)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 1.0)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte ChamferBelowCode
	{
		get
		{
			return (byte)(ChamferBelow ? 1 : 0);
		}
		set
		{
			// Only the byte 1 means true. A 0 or any other number, such as 2, silently becomes
			// false, without the exception that the enum-backed codes raise.
			ChamferBelow = value == 1;
		}
	}

	/// <summary>
	/// False is never written, so a missing CHAMFER_BELOW element and an explicit 0 both read back
	/// as false.
	/// </summary>
	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool ChamferBelowCodeSpecified => ChamferBelow;

	/// <summary>
	/// This bool is the value code should use. It is hidden from XML so that only the numeric form
	/// is serialized.
	/// </summary>
	[XmlIgnore]
	public bool ChamferBelow { get; set; }

	[XmlElement(ElementName = "CHAMFER_ABOVE", Order = 1)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 1.0)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte ChamferAboveCode
	{
		get
		{
			return (byte)(ChamferAbove ? 1 : 0);
		}
		set
		{
			ChamferAbove = value == 1;
		}
	}

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool ChamferAboveCodeSpecified => ChamferAbove;

	[XmlIgnore]
	public bool ChamferAbove { get; set; }

	/// <summary>
	/// SPECIAL_FORMWORK through CLEAN_EDGE repeat the same bool, Code and Specified pattern, each
	/// with the same 1-only mapping.
	/// </summary>
	[XmlElement(ElementName = "SPECIAL_FORMWORK", Order = 2)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 1.0)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte SpecialFormworkCode
	{
		get
		{
			return (byte)(SpecialFormwork ? 1 : 0);
		}
		set
		{
			SpecialFormwork = value == 1;
		}
	}

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool SpecialFormworkCodeSpecified => SpecialFormwork;

	[XmlIgnore]
	public bool SpecialFormwork { get; set; }

	[XmlElement(ElementName = "GROUTED_JOINT", Order = 3)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 1.0)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte GroutedJointCode
	{
		get
		{
			return (byte)(GroutedJoint ? 1 : 0);
		}
		set
		{
			GroutedJoint = value == 1;
		}
	}

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool GroutedJointCodeSpecified => GroutedJoint;

	[XmlIgnore]
	public bool GroutedJoint { get; set; }

	[XmlElement(ElementName = "CURVE_BELOW", Order = 4)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 1.0)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte CurveBelowCode
	{
		get
		{
			return (byte)(CurveBelow ? 1 : 0);
		}
		set
		{
			CurveBelow = value == 1;
		}
	}

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool CurveBelowCodeSpecified => CurveBelow;

	[XmlIgnore]
	public bool CurveBelow { get; set; }

	[XmlElement(ElementName = "CURVE_ABOVE", Order = 5)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 1.0)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte CurveAboveCode
	{
		get
		{
			return (byte)(CurveAbove ? 1 : 0);
		}
		set
		{
			CurveAbove = value == 1;
		}
	}

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool CurveAboveCodeSpecified => CurveAbove;

	[XmlIgnore]
	public bool CurveAbove { get; set; }

	[XmlElement(ElementName = "TONGUE", Order = 6)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 1.0)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte TongueCode
	{
		get
		{
			return (byte)(Tongue ? 1 : 0);
		}
		set
		{
			Tongue = value == 1;
		}
	}

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool TongueCodeSpecified => Tongue;

	[XmlIgnore]
	public bool Tongue { get; set; }

	[XmlElement(ElementName = "GROOVE", Order = 7)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 1.0)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte GrooveCode
	{
		get
		{
			return (byte)(Groove ? 1 : 0);
		}
		set
		{
			Groove = value == 1;
		}
	}

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool GrooveCodeSpecified => Groove;

	[XmlIgnore]
	public bool Groove { get; set; }

	/// <summary>
	/// CLEAN_EDGE is last in the order, so a new flag needs an Order value after 8 and an entry in
	/// HasValues.
	/// </summary>
	[XmlElement(ElementName = "CLEAN_EDGE", Order = 8)]
	[UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0.0, MaxValue = 1.0)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte CleanEdgeCode
	{
		get
		{
			return (byte)(CleanEdge ? 1 : 0);
		}
		set
		{
			CleanEdge = value == 1;
		}
	}

	[XmlIgnore]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool CleanEdgeCodeSpecified => CleanEdge;

	[XmlIgnore]
	public bool CleanEdge { get; set; }

	/// <summary>
	/// This is the OR of all nine flags, so any one being true makes UxmlLine2d write ATTRIBUTES.
	/// For example, only Groove set gives true.
	/// </summary>
	public bool HasValues => ChamferBelow || ChamferAbove || SpecialFormwork || GroutedJoint || CurveBelow || CurveAbove || Tongue || Groove || CleanEdge;
}
