/*
 * Models one slab record for XML exchange. XmlSerializer reads and writes the public properties as
 * child elements in the sequence set by each Order value. It consults each read-only ...Specified
 * property to decide whether an optional element is written at all, so a zero, empty, NotDefined
 * or Undefined value leaves its element out rather than writing a default. Enumerations and the
 * sketch date are held in typed properties that the serializer ignores. Hidden companion
 * properties convert them to the numbers or text that appear in the XML. The three project
 * coordinate elements are written together or not at all, because all three Specified flags share
 * one check that needs every coordinate set to report values. The UxmlVerification attributes only
 * declare occurrence, length and value limits; no setter here checks them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;

namespace Jalranix.ZALRERIO.MachineData.UXML
{
  /// <remarks/>
  [UxmlVerification]
  public class UxmlSlabDate : UxmlNodeWithId
  {
    /// <remarks/>
    [XmlElement(ElementName = "ELEMENT", Order = 0)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinLength = 1, MaxLength = 15)]
    public string ElementName { get; set; }

    /// <remarks/>
    [XmlIgnore]
    public UxmlProductAdditionType ProductAddition { get; set; }

    /// <remarks/>
    [XmlElement(ElementName = "PRODUCT_ADDITION", Order = 1)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 5)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public byte ProductAdditionCode
    {
      // Reading the typed ProductAddition, the getter exposes its numeric value as the
      // PRODUCT_ADDITION content. When ProductAddition is Undefined, ProductAdditionCodeSpecified
      // is false and the element is skipped, so this getter's number never reaches the output in
      // that case.
      get => (byte)ProductAddition;
      // Any byte read from the XML is cast straight to the enumeration without checking that it
      // names a defined member. A number with no named member is kept as that raw value and
      // written back unchanged on the next serialization.
      set => ProductAddition = (UxmlProductAdditionType)value;
    }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ProductAdditionCodeSpecified => ProductAddition != UxmlProductAdditionType.Undefined;

    /// <remarks/>
    [XmlElement(ElementName = "COMPONENT", Order = 2)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MaxLength = 5)]
    public string Component { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ComponentSpecified => !string.IsNullOrEmpty(Component);

    /// <remarks/>
    [XmlElement(ElementName = "STOREY", Order = 3)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MaxLength = 4)]
    public string Storey { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool StoreySpecified => !string.IsNullOrEmpty(Storey);

    /// <remarks/>
    [XmlElement(ElementName = "DRAWING_NUMBER", Order = 4)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MaxLength = 8)]
    public string DrawingNumber { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool DrawingNumberSpecified => !string.IsNullOrEmpty(DrawingNumber);

    /// <remarks/>
    [XmlElement(ElementName = "REVISION_NUMBER", Order = 5)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MaxLength = 2)]
    public string RevisionNumber { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool RevisionNumberSpecified => !string.IsNullOrEmpty(RevisionNumber);

    /// <remarks/>
    [XmlIgnore]
    public DateTime? SketchDate { get; set; }

    /// <remarks/>
    [XmlElement(ElementName = "SCETCH_DATE", Order = 6)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinLength = 10, MaxLength = 10)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string SketchDateString
    {
      // Formats the nullable date as two-digit day, two-digit month and four-digit year, separated
      // by dots, using the invariant culture so the machine's regional settings cannot change it.
      // For example, day 5 of month 7 becomes "05.07." followed by the year, ten characters in
      // all, matching the declared length of 10. A null date yields an empty string, but
      // SketchDateSpecified is then false, so nothing is written.
      get => SketchDate?.ToString(@"dd.MM.yyyy", CultureInfo.InvariantCulture) ?? string.Empty;
      // Parsing uses the same exact pattern, so single-digit parts such as "5.7." followed by a
      // year do not match. Any time of day is lost in a round trip, since the pattern holds none.
      // AssumeLocal marks a successfully parsed value as local time.
      set
      {
        // On a failed parse the date becomes null, so a later write leaves the element empty
        // instead of writing 01.01.0001.
        if (DateTime.TryParseExact(value, @"dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime d))
          SketchDate = d;
        else
          SketchDate = null;
      }
    }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool SketchDateSpecified => SketchDate.HasValue;

    /// <remarks/>
    [XmlElement(ElementName = "CREATOR", Order = 7)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MaxLength = 40)]
    public string Creator { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool CreatorSpecified => !string.IsNullOrEmpty(Creator);

    /// <remarks/>
    [XmlElement(ElementName = "PRODUCTION_FLAGS", Order = 8)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlProductionFlagsClass ProductionFlags { get; set; } = new UxmlProductionFlagsClass();

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ProductionFlagsSpecified => ProductionFlags?.HasValues ?? false;

    /// <remarks/>
    [XmlElement(ElementName = "TRANSPORT_NUMBER", Order = 9)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 99999)]
    public uint TransportPileNumber { get; set; }

    /// <remarks/>
    [XmlElement(ElementName = "ASSEMBLY_SEQUENCE", Order = 10)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 999)]
    public ushort AssemblySequenceNumber { get; set; } = 1;

    /// <remarks/>
    [XmlElement(ElementName = "PILE_LEVEL", Order = 11)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0)]
    public uint PileLevel { get; set; }

    /// <remarks/>
    [XmlIgnore]
    public UxmlUnloadingType UnloadingType { get; set; }

    /// <remarks/>
    [XmlElement(ElementName = "UNLOADING_TYPE", Order = 12)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public uint UnloadingTypeCode
    {
      // Converts UnloadingType to its number for the UNLOADING_TYPE element. The value passes
      // through byte before widening to the uint this property declares. NotDefined suppresses the
      // element through UnloadingTypeCodeSpecified.
      get => (byte)UnloadingType;
      // The incoming number is cast to the enumeration as is, with no check against the named
      // members.
      set => UnloadingType = (UxmlUnloadingType)value;
    }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool UnloadingTypeCodeSpecified => UnloadingType != UxmlUnloadingType.NotDefined;

    /// <remarks/>
    [XmlIgnore]
    public UxmlMeansOfTransport MeansOfTransport { get; set; }

    /// <remarks/>
    [XmlElement(ElementName = "MEANS_OF_TRANSPORT", Order = 13)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public byte MeansOfTransportCode
    {
      // Same pattern as the unloading type: the enumeration's number becomes the
      // MEANS_OF_TRANSPORT content, and NotDefined leaves the element out.
      get => (byte)MeansOfTransport;
      // The byte is cast to UxmlMeansOfTransport without validation.
      set => MeansOfTransport = (UxmlMeansOfTransport)value;
    }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool MeansOfTransportCodeSpecified => MeansOfTransport != UxmlMeansOfTransport.NotDefined;

    /// <remarks/>
    [XmlElement(ElementName = "THICKNESS", Order = 14)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0)]
    public uint ElementThickness { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ElementThicknessSpecified => ElementThickness != 0u;

    /// <remarks/>
    [XmlElement(ElementName = "GAP_WIDTH", Order = 15)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0)]
    public uint GapWidth { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool GapWidthSpecified => GapWidth != 0u;

    /// <remarks/>
    [XmlElement(ElementName = "ANGLE", Order = 16)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 359)]
    public ushort Angle { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool AngleSpecified => Angle > 0;

    /// <remarks/>
    [XmlElement(ElementName = "PROJECT_COORDS_1", Order = 17)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlCoordsXYZ6 ProjectCoordinates1 { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ProjectCoordinates1Specified =>
      (ProjectCoordinates1?.HasValues ?? false)
      && (ProjectCoordinates2?.HasValues ?? false)
      && (ProjectCoordinates3?.HasValues ?? false);

    /// <remarks/>
    [XmlElement(ElementName = "PROJECT_COORDS_2", Order = 18)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlCoordsXYZ6 ProjectCoordinates2 { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ProjectCoordinates2Specified => ProjectCoordinates1Specified;

    /// <remarks/>
    [XmlElement(ElementName = "PROJECT_COORDS_3", Order = 19)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlCoordsXYZ6 ProjectCoordinates3 { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ProjectCoordinates3Specified => ProjectCoordinates1Specified;

    /// <remarks/>
    [XmlElement(ElementName = "COORDS_IN_PILE", Order = 20)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlCoordsXYZ6 CoordinatesInPile { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool CoordinatesInPileSpecified => CoordinatesInPile?.HasValues ?? false; 

    /// <remarks/>
    [XmlElement(ElementName = "ANGLE_IN_PILE", Order = 21)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 360)]
    public ushort AngleInPile { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool AngleInPileSpecified => AngleInPile > 0; 

    /// <remarks/>
    [XmlElement(ElementName = "PRINTOUT", Order = 22)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = int.MaxValue)]
    public List<UxmlPrintout> Printout { get; set; } = new List<UxmlPrintout>();

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool PrintoutSpecified => Printout.Count > 0;

    /// <remarks/>
    [XmlElement("SLABDATE_PART", Order = 23)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 2)]
    public List<UxmlSlabDatePart> SlabDataParts { get; set; } = new List<UxmlSlabDatePart>();

    /// <remarks/>
    [XmlElement(ElementName = "EXTENSION", Order = 24)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlExtension Extension { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ExtensionSpecified => Extension?.HasValues ?? false;

    /* for calculations not part of UXML */
    /// <remarks/>
    [XmlIgnore]
    public string ElementUid { get; set; }
  }
}
