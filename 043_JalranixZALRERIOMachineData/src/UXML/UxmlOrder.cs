/*
 * Maps order, printout, production-flag, reinforcement and rodstock nodes to and from XML through
 * System.Xml.Serialization, and tags every member with UxmlVerificationAttribute bounds
 * (occurrence, length, value range) for separate checking. Each optional element X has a read-only
 * bool XSpecified beside it that the serializer reads to decide whether to write X, so "absent" is
 * worked out from the value: null, empty, zero or default means the element is left out. The Order
 * values fix the sequence of child elements, and XmlSerializer needs them on all serialized
 * members of a class once any has one. Some values are kept in a friendlier form (an enum, a flag
 * set, a bool) that is marked XmlIgnore, and a hidden byte property converts it to and from the
 * numeric code in the XML.
 */
namespace Jalranix.ZALRERIO.MachineData.UXML
{
  #pragma warning disable 1591

  /// <summary>
  /// Root of one order: a required number, optional project lines, site and owner addresses, the
  /// slab dates, and an optional extension, written in that element order.
  /// </summary>
  [UxmlVerificationAttribute()]
  public class UxmlOrder : UxmlNodeWithId
  {
        /// <summary>
        /// Required element; the verification bounds ask for between 1 and 20 characters.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "ORDER_NO", Order = 0)]
        [UxmlVerificationAttribute(MinOccurs = 1, MaxOccurs = 1, MinLength = 1, MaxLength = 20)]
        public string OrderNumber { get; set; }

        /// <summary>
        /// XmlArray writes one PROJECT wrapper element with a TEXTLINE child per string, so two
        /// strings give PROJECT containing two TEXTLINE elements; the bounds allow at most four
        /// lines of up to 20 characters.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(ElementName = "PROJECT", Order = 1)]
        [System.Xml.Serialization.XmlArrayItemAttribute(ElementName = "TEXTLINE")]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 4, MaxLength = 20)]
        public System.Collections.Generic.List<string> Project { get; set; } = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Read by the serializer, not by callers, and hidden from IntelliSense; a null or empty
        /// list makes it false, so no empty PROJECT wrapper is written.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProjectSpecified => Project?.Count > 0;

        [System.Xml.Serialization.XmlElement(ElementName = "BUILDING_SITE", Order = 2)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1)]
        public UxmlAddress BuildingSite { get; set; }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BuildingSiteSpecified => BuildingSite != null;

        [System.Xml.Serialization.XmlElement(ElementName = "BUILDING_OWNER", Order = 3)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1)]
        public UxmlAddress BuildingOwner { get; set; }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BuildingOwnerSpecified => BuildingOwner != null;

        /// <summary>
        /// Plain XmlElement on a list writes each item as its own sibling SLABDATE element with no
        /// wrapper; there is no Specified property, and an empty list writes no SLABDATE element at
        /// all, though the bounds ask for at least one.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "SLABDATE", Order = 4)]
        [UxmlVerificationAttribute(MinOccurs = 1, MaxOccurs = int.MaxValue)]
        public System.Collections.Generic.List<UxmlSlabDate> SlabDates { get; set; } = new System.Collections.Generic.List<UxmlSlabDate>();

        [System.Xml.Serialization.XmlElement(ElementName = "EXTENSION", Order = 5)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1)]
        public UxmlExtension Extension { get; set; }
        /// <summary>
        /// False both for a null extension and for one whose HasValues is false, so an extension
        /// with nothing in it produces no EXTENSION element.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExtensionSpecified => Extension?.HasValues ?? false;
    }

    /// <summary>
    /// One printout: a required print type and data string, with optional content type, coding and
    /// info strings between them.
    /// </summary>
    [UxmlVerificationAttribute()]
    public class UxmlPrintout : UxmlNodeWithId
    {
        [System.Xml.Serialization.XmlElement(ElementName = "PRINT_TYPE", Order = 0)]
        [UxmlVerificationAttribute(MinOccurs = 1, MaxOccurs = 1, MinLength = 1, MaxLength = 20)]
        public string PrintType { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "CONTENT_TYPE", Order = 1)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MaxLength = 20)]
        public string ContentType { get; set; }
        /// <summary>
        /// Uses IsNullOrEmpty, so an empty string is treated like null and the CONTENT_TYPE element
        /// is left out rather than written empty.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool ContentTypeSpecified => !string.IsNullOrEmpty(ContentType);

        [System.Xml.Serialization.XmlElement(ElementName = "CODING", Order = 2)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MaxLength = 20)]
        public string Coding { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public bool CodingSpecified => !string.IsNullOrEmpty(Coding);

        [System.Xml.Serialization.XmlElement(ElementName = "INFO", Order = 3)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MaxLength = 20)]
        public string Info { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public bool InfoSpecified => !string.IsNullOrEmpty(Info);

        /// <summary>
        /// Required and without a Specified property; the bounds ask for at least one character and
        /// set no maximum length.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "DATA", Order = 4)]
        [UxmlVerificationAttribute(MinOccurs = 1, MaxOccurs = 1, MinLength = 1)]
        public string Data { get; set; }
    }

    /// <summary>
    /// Production options held as one UxmlProductionFlags value, with a 0/1 byte element per flag
    /// for the XML; unlike the other classes it carries no id.
    /// </summary>
    [UxmlVerificationAttribute()]
    public class UxmlProductionFlagsClass
    {
        /// <summary>
        /// The only storage for all eight options; it is not serialized itself, and every byte
        /// property below reads or changes one bit of it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public UxmlProductionFlags Flags { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "SMOOTHING", Order = 0)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 1)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public byte Smoothing
        {
            // Projects the single Smoothing bit as 1 or 0, whatever other bits are set.
            get => (byte)(Flags.HasFlag(UxmlProductionFlags.Smoothing) ? 1 : 0);
            set 
            {
                // Any nonzero byte sets the bit and zero clears it, so 1 and 2 both give
                // Smoothing; while reading XML each flag element ORs into Flags, so the bits add
                // up across elements.
                if (value > 0) Flags |= UxmlProductionFlags.Smoothing; else Flags &= ~UxmlProductionFlags.Smoothing;
            }
        }
        /// <summary>
        /// True only while the bit is set, so a cleared flag is left out instead of being written
        /// as 0; the same pattern holds for each flag property below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SmoothingSpecified => Flags.HasFlag(UxmlProductionFlags.Smoothing);

        [System.Xml.Serialization.XmlElement(ElementName = "WINDOW_INSERTION", Order = 1)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 1)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public byte WindowInsertion
        {
            get => (byte)(Flags.HasFlag(UxmlProductionFlags.WindowInsertion) ? 1 : 0);
            set
            {
                if (value > 0) Flags |= UxmlProductionFlags.WindowInsertion; else Flags &= ~UxmlProductionFlags.WindowInsertion;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool WindowInsertionSpecified => Flags.HasFlag(UxmlProductionFlags.WindowInsertion);

        [System.Xml.Serialization.XmlElement(ElementName = "FIBRE_CONCRETE", Order = 2)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 1)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public byte FiberConcrete
        {
            get => (byte)(Flags.HasFlag(UxmlProductionFlags.FiberConcrete) ? 1 : 0);
            set
            {
                if (value > 0) Flags |= UxmlProductionFlags.FiberConcrete; else Flags &= ~UxmlProductionFlags.FiberConcrete;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool FiberConcreteSpecified => Flags.HasFlag(UxmlProductionFlags.FiberConcrete);

        [System.Xml.Serialization.XmlElement(ElementName = "GLUE_INSULATION_TOP", Order = 3)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 1)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public byte GlueInsulationTop
        {
            get => (byte)(Flags.HasFlag(UxmlProductionFlags.GlueInsulationTop) ? 1 : 0);
            set
            {
                if (value > 0) Flags |= UxmlProductionFlags.GlueInsulationTop; else Flags &= ~UxmlProductionFlags.GlueInsulationTop;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool GlueInsulationTopSpecified => Flags.HasFlag(UxmlProductionFlags.GlueInsulationTop);

        [System.Xml.Serialization.XmlElement(ElementName = "VIBRATE_INSULATION_TOP", Order = 4)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 1)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public byte VibrateInsulationTop
        {
            get => (byte)(Flags.HasFlag(UxmlProductionFlags.VibrateInsulationTop) ? 1 : 0);
            set
            {
                if (value > 0) Flags |= UxmlProductionFlags.VibrateInsulationTop; else Flags &= ~UxmlProductionFlags.VibrateInsulationTop;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool VibrateInsulationTopSpecified => Flags.HasFlag(UxmlProductionFlags.VibrateInsulationTop);

        [System.Xml.Serialization.XmlElement(ElementName = "INSULATION_BOTTOM", Order = 5)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 1)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public byte InsulationBottom
        {
            get => (byte)(Flags.HasFlag(UxmlProductionFlags.InsulationBottom) ? 1 : 0);
            set
            {
                // Same pattern as above: nonzero sets InsulationBottom, zero clears it, and no
                // other bit is touched.
                if (value > 0) Flags |= UxmlProductionFlags.InsulationBottom; else Flags &= ~UxmlProductionFlags.InsulationBottom;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool InsulationBottomSpecified => Flags.HasFlag(UxmlProductionFlags.InsulationBottom);

        [System.Xml.Serialization.XmlElement(ElementName = "SPECIAL_FORMWORK", Order = 6)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 1)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public byte SpecialFormwork
        {
            get => (byte)(Flags.HasFlag(UxmlProductionFlags.SpecialFormwork) ? 1 : 0);
            set
            {
                if (value > 0) Flags |= UxmlProductionFlags.SpecialFormwork; else Flags &= ~UxmlProductionFlags.SpecialFormwork;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool SpecialFormworkSpecified => Flags.HasFlag(UxmlProductionFlags.SpecialFormwork);

        [System.Xml.Serialization.XmlElement(ElementName = "SPECIAL_PART", Order = 7)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 1)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public byte SpecialPart
        {
            get => (byte)(Flags.HasFlag(UxmlProductionFlags.SpecialPart) ? 1 : 0);
            set
            {
                if (value > 0) Flags |= UxmlProductionFlags.SpecialPart; else Flags &= ~UxmlProductionFlags.SpecialPart;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool SpecialPartSpecified => Flags.HasFlag(UxmlProductionFlags.SpecialPart);

        /// <summary>
        /// True when the combined flag value is above zero, for example with only WindowInsertion
        /// set; with no flag set it is false, and owners can use it to leave out the whole element.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HasValues => Flags > 0;
    }
    
    /// <summary>
    /// One reinforcement layer: an optional layer number, any number of steel mats and cages, and
    /// an optional extension.
    /// </summary>
    [UxmlVerificationAttribute()]
    public class UxmlReinforcement
    {
        [System.Xml.Serialization.XmlElement(ElementName = "LAYER_NUMBER", Order = 0)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0)]
        public uint LayerNumber { get; set; }
        /// <summary>
        /// Zero counts as "not given", so layer number 0 is never written, and a missing
        /// LAYER_NUMBER reads back as 0.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LayerNumberSpecified => LayerNumber != 0;

        /// <summary>
        /// Each mat is written as a separate STEELMAT sibling element without a wrapper, and an
        /// empty or null list writes none; Cages below follows the same rule.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "STEELMAT", Order = 1)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = int.MaxValue)]
        public System.Collections.Generic.List<UxmlSteelmat> Steelmats { get; set; } = new System.Collections.Generic.List<UxmlSteelmat>();
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SteelmatsSpecified => Steelmats?.Count > 0;

        [System.Xml.Serialization.XmlElement(ElementName = "CAGE", Order = 2)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = int.MaxValue)]
        public System.Collections.Generic.List<UxmlCage> Cages { get; set; } = new System.Collections.Generic.List<UxmlCage>();
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CagesSpecified => Cages?.Count > 0;

        [System.Xml.Serialization.XmlElement(ElementName = "EXTENSION", Order = 3)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1)]
        public UxmlExtension Extension { get; set; }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExtensionSpecified => Extension?.HasValues ?? false;

        /// <summary>
        /// True when at least one of the four members would be written, i.e. a nonzero layer, a
        /// non-empty mat or cage list, or an extension with values; a fresh instance gives false.
        /// </summary>
        public bool HasValues => LayerNumberSpecified || SteelmatsSpecified || CagesSpecified || ExtensionSpecified;
    }

    /// <summary>
    /// One rod or bar entry: type code, quality, count, diameter, length, coordinates, pitch,
    /// angle, article number, transfer flag, spacer data, an end hook or bending, welding and an
    /// extension, in that element order.
    /// </summary>
    [UxmlVerificationAttribute()]
    public class UxmlRodstock : UxmlNodeWithId
    {
        /// <summary>
        /// Byte view of Type for the XML; the getter casts the enum to its numeric code.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TYPE", Order = 0)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 99)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public byte TypeCode
        {
            get => (byte)Type;
            set 
            {
                // Rejects any byte that is not a defined UxmlRodstockType member; during
                // deserialization XmlSerializer wraps this in its own InvalidOperationException
                // that reports the XML error.
                if (!System.Enum.IsDefined(typeof(UxmlRodstockType), value))
                  throw new System.InvalidOperationException("Undefined RodstockType");
                Type = (UxmlRodstockType)value;
            }
        }
        /// <summary>
        /// The type whose numeric value is zero (the enum default) is never written, so it cannot
        /// be told apart from a missing TYPE element.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeCodeSpecified => Type != default(UxmlRodstockType);

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public UxmlRodstockType Type { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "QUALITY", Order = 1)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MaxLength = 10)]
        public string Quality { get; set; }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool QualitySpecified => !string.IsNullOrEmpty(Quality);

        /// <summary>
        /// A count of 0 is treated as absent and left out; the bounds allow 1 to 32767, within
        /// ushort range.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "NUMBER", Order = 2)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 1, MaxValue = 32767)]
        public ushort Count { get; set; }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CountSpecified => Count > 0;

        [System.Xml.Serialization.XmlElement(ElementName = "DIAMETER", Order = 3)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 999)]
        public ushort Diameter { get; set; }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiameterSpecified => Diameter > 0;

        [System.Xml.Serialization.XmlElement(ElementName = "LENGTH", Order = 4)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 32767)]
        public ushort Length { get; set; }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LengthSpecified => Length > 0;

        [System.Xml.Serialization.XmlElement(ElementName = "COORDS", Order = 5)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1)]
        public UxmlCoordsXYZ_Z16Bit Coordinates { get; set; }
        /// <summary>
        /// False for null coordinates and for coordinates whose HasValues is false, so an all-empty
        /// COORDS element is not written.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool CoordinatesSpecified => Coordinates?.HasValues ?? false;

        /// <summary>
        /// Signed; only 0 is left out, so -5 and 5 are both written, and the bounds allow -32767 to
        /// 32767.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "PITCH", Order = 6)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = -32767, MaxValue = 32767)]
        public short Pitch { get; set; }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PitchSpecified => Pitch != 0;

        /// <summary>
        /// Only 0 is left out; the bounds allow -360 to 360.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "ANGLE", Order = 7)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = -360, MaxValue = 360)]
        public short Angle { get; set; }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AngleSpecified => Angle != 0;

        [System.Xml.Serialization.XmlElement(ElementName = "ARTICLE_NUMBER", Order = 8)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MaxLength = 10)]
        public string ArticleNumber { get; set; }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ArticleNumberSpecified => !string.IsNullOrEmpty(ArticleNumber);

        /// <summary>
        /// Byte view of NoTransfer for the XML: true is written as 1, and false is left out because
        /// of NoTransferCodeSpecified.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "NO_TRANSFER", Order = 9)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 1)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public byte NoTransferCode
        {
            get => (byte)(NoTransfer ? 1 : 0);
            // Only exactly 1 sets true; 0, 2 or any other byte sets false, unlike the production
            // flags, where any nonzero sets the bit.
            set { NoTransfer = value == 1; }
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NoTransferCodeSpecified => NoTransfer;
        /// <summary>
        /// The value callers use; it is not serialized itself and is reached through
        /// NoTransferCode.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool NoTransfer { get; set; }

        /// <summary>
        /// As with the other spacer values, 0 means "not given" and the element is left out.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "SPACER_TYPE", Order = 10)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0)]
        public uint SpacerType { get; set; }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SpacerTypeSpecified => SpacerType != 0;

        [System.Xml.Serialization.XmlElement(ElementName = "SPACER_START", Order = 11)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 99999)]
        public uint SpacerStart { get; set; }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SpacerStartSpecified => SpacerStart != 0;

        [System.Xml.Serialization.XmlElement(ElementName = "SPACER_PITCH", Order = 12)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 99999)]
        public uint SpacerPitch { get; set; }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SpacerPitchSpecified => SpacerPitch != 0;

        /// <summary>
        /// Two XmlElement attributes with the same Order pick the element name from the runtime
        /// type: a UxmlTerminalHook instance is written as TERMINAL_HOOK, a UxmlBending as BENDING,
        /// and reading turns each name back into that class.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TERMINAL_HOOK", Type = typeof(UxmlTerminalHook), Order = 13)]
        [System.Xml.Serialization.XmlElement(ElementName = "BENDING", Type = typeof(UxmlBending), Order = 13)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1)]
        public UxmlHookOrBending HookOrBending { get; set; }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HookOrBendingSpecified => HookOrBending != null;

        /// <summary>
        /// Written as one SPACER wrapper with a POSITION child per value, so positions 100 and 250
        /// give two POSITION elements; an empty or null list writes no wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlArray(ElementName = "SPACER", Order = 14)]
        [System.Xml.Serialization.XmlArrayItem(ElementName = "POSITION")]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 99999)]
        public System.Collections.Generic.List<uint> SpacerPositions { get; set; } = new System.Collections.Generic.List<uint>();
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SpacerPositionsSpecified => SpacerPositions?.Count > 0;

        /// <summary>
        /// Null leaves out the WELDING element; no check is made on its content.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "WELDING", Order = 15)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1)]
        public UxmlWelding Welding { get; set; }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WeldingSpecified => Welding != null;

        [System.Xml.Serialization.XmlElement(ElementName = "EXTENSION", Order = 16)]
        [UxmlVerificationAttribute(MinOccurs = 0, MaxOccurs = 1)]
        public UxmlExtension Extension { get; set; }
        /// <summary>
        /// Unlike the Extension checks in the other classes, this one writes EXTENSION for any
        /// non-null extension, even one with no values.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExtensionSpecified => Extension != null;
    }
}
#pragma warning restore 1591
