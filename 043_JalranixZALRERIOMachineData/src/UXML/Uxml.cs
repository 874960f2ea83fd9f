/*
 * Defines the object model that XmlSerializer maps to and from a ROOT document: a DOCUMENT header
 * followed by ORDER elements, with nested cutouts, contours, cages, braced girders, wire sets and
 * coordinate records. Each serialized member carries an XML element name and an Order value that
 * fixes its position in the output. Each also carries a UxmlVerification attribute declaring
 * occurrence counts and value or length bounds. Most optional members have a read-only companion
 * bool named after them with a Specified suffix, which XmlSerializer consults on write, so zero,
 * empty or null values are left out of the XML. Enum and flag members travel as byte code
 * properties, and one coordinate type can be built from a 3D point, either as given or through a
 * feet conversion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData.UXML;

/// <summary>
/// Root type. DocumentData starts as a new header and OrderList starts empty, so a fresh instance
/// writes a DOCUMENT element at once but has no ORDER until one is added, even though ORDER is
/// declared with at least one occurrence.
/// </summary>
[System.Xml.Serialization.XmlRoot(ElementName = "ROOT")]
[UxmlVerification]
public class UxmlDocument
{
    [System.Xml.Serialization.XmlElement(ElementName = "DOCUMENT", Order = 0)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1)]
    public UxmlDocumentData DocumentData { get; set; } = new UxmlDocumentData();

    /// <summary>
    /// Order 0 and 1 place DOCUMENT before every ORDER in the written XML. Once one member of a
    /// class uses Order, XmlSerializer requires it on all of that class's element members.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "ORDER", Order = 1)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = Int32.MaxValue)]
    public List<UxmlOrder> OrderList { get; set; } = new List<UxmlOrder>();
}

[UxmlVerification]
public class UxmlDocumentData : UxmlNodeWithId
{
    /// <summary>
    /// Defaults to "701", whose three characters meet the declared MinLength of 3. VERSION has no
    /// Specified companion, so it is written whenever the string is non-null.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "VERSION", Order = 0)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinLength = 3)]
    public string Version { get; set; } = "701";
}

/// <summary>
/// Holder for free-form content. XmlAnyElement tells the serializer to place child elements of
/// EXTENSION into AllElements on read and to write the list entries back out as elements on save.
/// </summary>
[UxmlVerification(Skip = true)]
public class UxmlExtension
{
    /// <summary>
    /// Computed from AllElements and ignored by the serializer. Some owners test it to decide
    /// whether EXTENSION is written, while others only check that Extension is non-null.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool HasValues => AllElements.any();

    [System.Xml.Serialization.XmlAnyElement]
    public List<Object> AllElements = new List<Object>();
}

/// <summary>
/// Cut-out region: an optional area and designation, then the LINE and ARC segments, then an
/// optional extension, written in that sequence by their Order values.
/// </summary>
[UxmlVerification]
public class UxmlCutout : IUxmlObjectWithGeometry
{
    [System.Xml.Serialization.XmlElement(ElementName = "AREA", Order = 0)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0)]
    public double // -> area
        Area { get; set; }

    /// <summary>
    /// AREA is written only when Gt(0) holds for Area, so the default of zero leaves the element
    /// out. On read, a missing AREA leaves Area at 0.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool AreaSpecified => Area.Gt(0);

    [System.Xml.Serialization.XmlElement(ElementName = "DESIGNATION", Order = 1)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MaxLength = 40)]
    public string // -> designation
        Designation { get; set; }

    /// <summary>
    /// Null and empty designations both omit DESIGNATION. When the element is absent on read,
    /// Designation stays null.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool DesignationSpecified => !String.IsNullOrEmpty(Designation);

    /// <summary>
    /// The element name selects the concrete segment type: LINE items read as UxmlLine2d and ARC
    /// items as UxmlArc2d. On write, each item's runtime type picks its element name. Both
    /// attributes share Order 2, so lines and arcs are written in list sequence, mixed as they
    /// stand in the list.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute(ElementName = "LINE", Type = typeof(UxmlLine2d), Order = 2)]
    [System.Xml.Serialization.XmlElementAttribute(ElementName = "ARC", Type = typeof(UxmlArc2d), Order = 2)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = Int32.MaxValue)]
    public List<UxmlGeometry> // -> geometry
        Segments { get; set; } = new List<UxmlGeometry>();

    [System.Xml.Serialization.XmlElement(ElementName = "EXTENSION", Order = 3)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlExtension // -> extension
        Extension { get; set; }

    /// <summary>
    /// Written whenever Extension is non-null, even if it holds no elements. The girder and cage
    /// versions of this check test HasValues instead.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool ExtensionSpecified => Extension != null;
}

/// <summary>
/// Braced girder, listed under a cage's BRACED_GIRDERS. Its elements NUMBER through EXTENSION are
/// written in Order 0 to 13. Each is optional and is dropped when its companion check is false,
/// mostly because the value is zero, null or empty.
/// </summary>
[UxmlVerification]
public class UxmlBracedGirder : UxmlNodeWithId
{
    /// <summary>
    /// Stored as uint, but the declared range is only 0 to 99999.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "NUMBER", Order = 0)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 99999)]
    public uint // -> count
        Count { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool IndexSpecified => Count != 0;

    [System.Xml.Serialization.XmlElement(ElementName = "DESIGNATION", Order = 1)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MaxLength = 10)]
    public string // -> designation
        Designation { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool DesignationSpecified => !String.IsNullOrEmpty(Designation);

    /// <summary>
    /// Stored as UInt16, yet declared only up to 32767, half the type's range. A length of 0 leaves
    /// LENGTH out.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "LENGTH", Order = 2)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 32767)]
    public UInt16 // -> length
        Length { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool LengthSpecified => Length > 0;

    [System.Xml.Serialization.XmlElement(ElementName = "COORDS", Order = 3)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlCoordsXYZ_Z16Bit // -> coordinates
        Coordinates { get; set; }

    /// <summary>
    /// COORDS is written only when Coordinates exists and has a non-zero axis, so a girder placed
    /// exactly at (0,0,0) carries no COORDS element. Reading it back then leaves Coordinates null.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool CoordinatesSpecified => Coordinates?.HasValues ?? false;

    /// <summary>
    /// Signed, so negative pitches are written. Zero is the only value treated as not set.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "PITCH", Order = 4)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = -32767, MaxValue = 32767)]
    public Int16 // -> pitch
        Pitch { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool PitchSpecified => Pitch != 0;

    /// <summary>
    /// Zero is omitted while the declared extremes, -360 and 360, are written.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "ANGLE", Order = 5)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = -360, MaxValue = 360)]
    public Int16 // -> angle
        Angle { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool AngleSpecified => Angle != 0;

    /// <summary>
    /// Wire form of NoAutomaticProduction. The getter yields 1 for true and 0 for false. The setter
    /// treats only 1 as true, so a read value of 2 sets the flag to false. The element is written
    /// only when the flag is true.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "NO_AUTOMATIC_PRODUCTION", Order = 6)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 1)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public byte // -> noautomaticproduction
        NoAutomaticProductionCode { get => (byte)(NoAutomaticProduction ? 1 : 0); set => NoAutomaticProduction = value == 1; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool NoAutomaticProductionCodeSpecified => NoAutomaticProduction;

    /// <summary>
    /// The value callers should use. XmlIgnore keeps it out of the XML, where
    /// NoAutomaticProductionCode represents it.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool // -> NO_AUTOMATIC_PRODUCTION
        NoAutomaticProduction { get; set; }

    [System.Xml.Serialization.XmlElement(ElementName = "HEIGHT", Order = 7)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 32767)]
    public UInt16 // -> height
        Height { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool HeightSpecified => Height > 0;

    /// <summary>
    /// Double with a declared ceiling of 99.999. It is written only when Gt(0) holds, so 0 is
    /// dropped.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "WEIGHT", Order = 8)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 99.999)]
    public double // -> weight
        Weight { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool WeightSpecified => Weight.Gt(0);

    [System.Xml.Serialization.XmlElement(ElementName = "DIAMETER", Order = 9)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 16)]
    public byte // -> topflangediameter
        TopFlangeDiameter { get; set; }

    /// <summary>
    /// The declared range is 0 to 16, but DIAMETER is written only from 6 upward. Values 1 to 5 are
    /// kept in memory, dropped on save, and read back as 0.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool TopFlangeDiameterSpecified => TopFlangeDiameter >= 6;

    /// <summary>
    /// UInt16 declared up to 999. Zero means no TYPE element.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "TYPE", Order = 10)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 999)]
    public UInt16 // -> type
        Type { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool TypeSpecified => Type > 0;

    /// <summary>
    /// Starts empty. With XmlElement on a list, each item becomes its own ANCHOR_BAR element
    /// directly under the girder, with no wrapper element.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "ANCHOR_BAR", Order = 11)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = Int32.MaxValue)]
    public List<UxmlAnchorBar> // -> anchorbars
        AnchorBars { get; set; } = new List<UxmlAnchorBar>();

    /// <summary>
    /// The null-conditional comparison is false for both a null list and an empty one, so neither
    /// produces ANCHOR_BAR output.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool AnchorBarsSpecified => AnchorBars?.Count > 0;

    [System.Xml.Serialization.XmlElement(ElementName = "WELDING", Order = 12)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlWelding // -> welding
        Welding { get; set; }

    /// <summary>
    /// A non-null Welding is written even if its own fields are all defaults.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool WeldingSpecified => Welding != null;

    [System.Xml.Serialization.XmlElement(ElementName = "EXTENSION", Order = 13)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlExtension // -> extension
        Extension { get; set; }

    /// <summary>
    /// An Extension object with no elements is treated like a missing one and is not written.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ExtensionSpecified => Extension?.HasValues ?? false;
}

/// <summary>
/// Integer point with each axis declared within ±99999 and at most six characters, which fits the
/// widest value, -99999.
/// </summary>
[UxmlVerification]
public class UxmlCoordsXYZ5
{
    [System.Xml.Serialization.XmlElement(ElementName = "X", Order = 0)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = -99999, MaxValue = 99999, MaxLength = 6)]
    public int X { get; set; }

    [System.Xml.Serialization.XmlElement(ElementName = "Y", Order = 1)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = -99999, MaxValue = 99999, MaxLength = 6)]
    public int Y { get; set; }

    [System.Xml.Serialization.XmlElement(ElementName = "Z", Order = 2)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = -99999, MaxValue = 99999, MaxLength = 6)]
    public int Z { get; set; }

    /// <summary>
    /// False only for (0,0,0). Owners such as the cage use it to drop all-zero points.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool HasValues => X != 0 || Y != 0 || Z != 0;
}

/// <summary>
/// Two-axis integer point with the same ±99999 declared range per axis as the five-digit three-axis
/// point.
/// </summary>
[UxmlVerification]
public class UxmlCoordsXY
{
    [System.Xml.Serialization.XmlElement(ElementName = "X", Order = 0)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = -99999, MaxValue = 99999, MaxLength = 7)]
    public int X { get; set; }

    [System.Xml.Serialization.XmlElement(ElementName = "Y", Order = 1)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = -99999, MaxValue = 99999, MaxLength = 7)]
    public int Y { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public bool HasValues => X != 0 || Y != 0;
}

/// <summary>
/// Wider integer point, each axis declared within ±999999 and up to seven characters, for example
/// -999999.
/// </summary>
[UxmlVerification]
public class UxmlCoordsXYZ6
{
    public UxmlCoordsXYZ6() { }
    /// <summary>
    /// Takes the components as given and rounds each with Math.Round's default midpoint-to-even
    /// rule before the cast to int, so 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    public UxmlCoordsXYZ6(ItGePoint3d point)
    {
        X = (int)Math.Round(point.x);
        Y = (int)Math.Round(point.y);
        Z = (int)Math.Round(point.z);
    }

    /// <summary>
    /// Unlike the constructor, passes each component through FeetToMeter and multiplies by 1000
    /// before rounding. If FeetToMeter(1.0) yields 0.3048, X becomes 304.8, which rounds to 305.
    /// The result is not checked against the declared ±999999 bounds here.
    /// </summary>
    public static UxmlCoordsXYZ6 FromFeet(ItGePoint3d point)
    {
        UxmlCoordsXYZ6 res = new UxmlCoordsXYZ6();
        res.X = (int)Math.Round(point.x.FeetToMeter() * 1000);
        res.Y = (int)Math.Round(point.y.FeetToMeter() * 1000);
        res.Z = (int)Math.Round(point.z.FeetToMeter() * 1000);
        return res;
    }

    [System.Xml.Serialization.XmlElement(ElementName = "X", Order = 0)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = -999999, MaxValue = 999999, MaxLength = 7)]
    public int X { get; set; }

    [System.Xml.Serialization.XmlElement(ElementName = "Y", Order = 1)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = -999999, MaxValue = 999999, MaxLength = 7)]
    public int Y { get; set; }

    [System.Xml.Serialization.XmlElement(ElementName = "Z", Order = 2)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = -999999, MaxValue = 999999, MaxLength = 7)]
    public int Z { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public bool HasValues => X != 0 || Y != 0 || Z != 0;
}

/// <summary>
/// Point with signed 16-bit X and Y and an unsigned Z declared from 0 to 32767. Z therefore cannot
/// hold a value below zero.
/// </summary>
[UxmlVerification]
public class UxmlCoordsXYZ_Z16Bit
{
    [System.Xml.Serialization.XmlElement(ElementName = "X", Order = 0)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = -32767, MaxValue = 32767, MaxLength = 7)]
    public short X { get; set; }

    [System.Xml.Serialization.XmlElement(ElementName = "Y", Order = 1)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = -32767, MaxValue = 32767, MaxLength = 7)]
    public short Y { get; set; }

    [System.Xml.Serialization.XmlElement(ElementName = "Z", Order = 2)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 32767, MaxLength = 6)]
    public UInt16 Z { get; set; }

    /// <summary>
    /// Lets an owning girder skip writing a point that lies at the origin.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool HasValues => X != 0 || Y != 0 || Z != 0;
}

/// <summary>
/// Counterpart of the 16-bit point with int X and Y declared within ±999999 and an unsigned Z
/// declared from 0 to 999999.
/// </summary>
[UxmlVerification]
public class UxmlCoordsXYZ_Z32Bit
{
    [System.Xml.Serialization.XmlElement(ElementName = "X", Order = 0)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = -999999, MaxValue = 999999, MaxLength = 7)]
    public int X { get; set; }

    [System.Xml.Serialization.XmlElement(ElementName = "Y", Order = 1)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = -999999, MaxValue = 999999, MaxLength = 7)]
    public int Y { get; set; }

    [System.Xml.Serialization.XmlElement(ElementName = "Z", Order = 2)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 999999, MaxLength = 6)]
    public UInt32 Z { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public bool HasValues => X != 0 || Y != 0 || Z != 0;
}

/// <summary>
/// Outline made of LINE and ARC segments with an optional extension. Segments has Order 0 and
/// Extension has Order 1, so the segments are written before EXTENSION even though they are
/// declared after it.
/// </summary>
[UxmlVerification]
public class UxmlContour : UxmlNodeWithId, IUxmlObjectWithGeometry
{
    [System.Xml.Serialization.XmlElement(ElementName = "EXTENSION", Order = 1)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlExtension // -> extension
        Extension { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ExtensionSpecified => Extension != null;

    /// <summary>
    /// As in the cutout, the element name selects UxmlLine2d or UxmlArc2d. The segments may be
    /// mixed and keep their list sequence.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute(ElementName = "LINE", Type = typeof(UxmlLine2d), Order = 0)]
    [System.Xml.Serialization.XmlElementAttribute(ElementName = "ARC", Type = typeof(UxmlArc2d), Order = 0)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = Int32.MaxValue)]
    public List<UxmlGeometry> // -> geometry
        Segments { get; set; } = new List<UxmlGeometry>();
}

/// <summary>
/// Settings for one wire direction of a cage. Each UInt16 is declared from 0 to 999 and is left out
/// when 0, so an all-zero instance is written as an empty element.
/// </summary>
public class UxmlCageWires
{
    [System.Xml.Serialization.XmlElement(ElementName = "DIAMETER", Order = 0)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 999)]
    public UInt16 // -> diameter
        Diameter { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool DiameterSpecified => Diameter > 0;

    [System.Xml.Serialization.XmlElement(ElementName = "OFFSET", Order = 1)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 999)]
    public UInt16 // -> offset
        Offset { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool OffsetSpecified => Offset > 0;

    [System.Xml.Serialization.XmlElement(ElementName = "NUMBER", Order = 2)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 999)]
    public UInt16 // -> count
        Count { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool CountSpecified => Count > 0;

    [System.Xml.Serialization.XmlElement(ElementName = "DISTANCE", Order = 3)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 999)]
    public UInt16 // -> distance
        Distance { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool DistanceSpecified => Distance > 0;
}

/// <summary>
/// Properties are declared out of sequence, but Order fixes the written sequence: COORDS, ANGLE,
/// DESIGNATION, MAX_LENGTH, MAX_WIDTH, MAX_HEIGHT, TYPE, BASE_SHAPE, LENGTH_WIRES, CROSS_WIRES,
/// FINAL_LENGTH, FINAL_WIDTH, FINAL_HEIGHT, STEELMAT, BENDING, RODSTOCKS, BRACED_GIRDERS, INFO,
/// EXTENSION. A new element needs an unused Order value that places it correctly.
/// </summary>
[UxmlVerification]
public class UxmlCage : UxmlNodeWithId
{
    [System.Xml.Serialization.XmlElement(ElementName = "COORDS", Order = 0)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlCoordsXYZ5 // -> coordinates
        Coordinates { get; set; }

    /// <summary>
    /// COORDS is dropped when Coordinates is null or all three axes are zero.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool CoordinatesSpecified => Coordinates?.HasValues ?? false;

    [System.Xml.Serialization.XmlElement(ElementName = "ANGLE", Order = 1)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = -360, MaxValue = 360)]
    public Int16 // -> angle
        Angle { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool AngleSpecified => Angle != 0;

    /// <summary>
    /// Both wire sets start as new instances and have no Specified companion, so LENGTH_WIRES and
    /// CROSS_WIRES are written unless a caller sets them to null.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "LENGTH_WIRES", Order = 8)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1)]
    public UxmlCageWires // -> lengthwires
        LengthWires { get; set; } = new UxmlCageWires();

    [System.Xml.Serialization.XmlElement(ElementName = "CROSS_WIRES", Order = 9)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1)]
    public UxmlCageWires // -> crosswires
        CrossWires { get; set; } = new UxmlCageWires();

    /// <summary>
    /// XmlArray wraps the items in a RODSTOCKS element with one RODSTOCK child each. The companion
    /// check drops the whole wrapper when the list is null or empty.
    /// </summary>
    [System.Xml.Serialization.XmlArray(ElementName = "RODSTOCKS", Order = 15)]
    [System.Xml.Serialization.XmlArrayItem(ElementName = "RODSTOCK")]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = Int32.MaxValue)]
    public List<UxmlRodstock> // -> rodstocks
        Rodstocks { get; set; } = new List<UxmlRodstock>();

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool RodstocksSpecified => Rodstocks?.Count > 0;

    /// <summary>
    /// Same wrapping scheme as the rodstocks: BRACED_GIRDERS holds one BRACED_GIRDER child per list
    /// item.
    /// </summary>
    [System.Xml.Serialization.XmlArray(ElementName = "BRACED_GIRDERS", Order = 16)]
    [System.Xml.Serialization.XmlArrayItem(ElementName = "BRACED_GIRDER")]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = Int32.MaxValue)]
    public List<UxmlBracedGirder> // -> bracedgirders
        BracedGirders { get; set; } = new List<UxmlBracedGirder>();

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool BracedGirdersSpecified => BracedGirders?.Count > 0;

    /// <summary>
    /// Declared as at most two TEXTLINE entries inside an INFO wrapper, each up to 20 characters.
    /// </summary>
    [System.Xml.Serialization.XmlArray(ElementName = "INFO", Order = 17)]
    [System.Xml.Serialization.XmlArrayItem(ElementName = "TEXTLINE")]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 2, MaxLength = 20)]
    public List<string> // -> infos
        Infos { get; set; } = new List<string>();

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool InfosSpecified => Infos?.Count > 0;

    [System.Xml.Serialization.XmlElement(ElementName = "EXTENSION", Order = 18)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlExtension // -> extension
        Extension { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ExtensionSpecified => Extension?.HasValues ?? false;

    [System.Xml.Serialization.XmlElement(ElementName = "DESIGNATION", Order = 2)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MaxLength = 20)]
    public string // -> designation
        Designation { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool DesignationSpecified => !String.IsNullOrEmpty(Designation);

    /// <summary>
    /// Zero serves as "not set" for the MAX_ dimensions and leaves each element out. Each is
    /// declared up to 99999.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "MAX_LENGTH", Order = 3)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 99999)]
    public uint // -> maxlength
        MaxLength { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool MaxLengthSpecified => MaxLength != 0;

    [System.Xml.Serialization.XmlElement(ElementName = "MAX_WIDTH", Order = 4)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 99999)]
    public uint // -> maxwidth
        MaxWidth { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool MaxWidthSpecified => MaxWidth != 0;

    [System.Xml.Serialization.XmlElement(ElementName = "MAX_HEIGHT", Order = 5)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 99999)]
    public uint // -> maxheight
        MaxHeight { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool MaxHeightSpecified => MaxHeight != 0;

    /// <summary>
    /// Byte form of Type for the TYPE element. The setter throws InvalidOperationException for any
    /// value not defined in UxmlCageType, so a file with an unknown TYPE fails during
    /// deserialization instead of loading an undefined enum value.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "TYPE", Order = 6)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 8)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public byte // -> type
        TypeCode { get => (byte)Type; set { if (!Enum.IsDefined(typeof(UxmlCageType), value)) throw new InvalidOperationException("Undefined CageType"); Type = (UxmlCageType)value; } }

    /// <summary>
    /// A Normal cage type writes no TYPE element. On read, an absent TYPE leaves Type at the enum's
    /// default value.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool TypeCodeSpecified => Type != UxmlCageType.Normal;

    /// <summary>
    /// XmlIgnore keeps the enum itself out of the XML, and TypeCode carries it instead.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public UxmlCageType Type { get; set; }

    /// <summary>
    /// Declared mandatory, yet it has no default value and no Specified companion. A null BaseShape
    /// is simply not written, so callers must set it for BASE_SHAPE to appear.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "BASE_SHAPE", Order = 7)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MaxLength = 20)]
    public string // -> baseshape
        BaseShape { get; set; }

    /// <summary>
    /// Like the MAX_ dimensions, each FINAL_ value is omitted at zero and is declared up to 99999.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "FINAL_LENGTH", Order = 10)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 99999)]
    public uint // -> finallength
        FinalLength { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool FinalLengthSpecified => FinalLength != 0;

    [System.Xml.Serialization.XmlElement(ElementName = "FINAL_WIDTH", Order = 11)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 99999)]
    public uint // -> finalwidth
        FinalWidth { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool FinalWidthSpecified => FinalWidth != 0;

    [System.Xml.Serialization.XmlElement(ElementName = "FINAL_HEIGHT", Order = 12)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 99999)]
    public uint // -> finalheight
        FinalHeight { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool FinalHeightSpecified => FinalHeight != 0;

    /// <summary>
    /// Written whenever Steelmat is non-null. On read, a missing STEELMAT leaves it null.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "STEELMAT", Order = 13)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlSteelmat // -> steelmat
        Steelmat { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool SteelmatSpecified => Steelmat != null;

    [System.Xml.Serialization.XmlElement(ElementName = "BENDING", Order = 14)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlBending // -> bendings
        Bending { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool BendingsSpecified => Bending != null;
}
