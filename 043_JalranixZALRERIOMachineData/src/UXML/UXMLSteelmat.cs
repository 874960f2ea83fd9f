/*
 * Maps a steel mat node to the XML elements COORDS through EXTENSION in a fixed order for
 * XmlSerializer. Each optional element is paired with a Specified property that tells the
 * serializer whether to write it. Boolean and enum values are kept in XmlIgnore properties and
 * reach the XML through byte-valued Code properties that convert in both directions. The
 * UxmlVerification attributes feed UxmlVerifier, which reads them by reflection to check counts,
 * lengths and value ranges, and then passes coordinates, rodstocks, braced girders and the
 * extension on to be checked in turn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using Jalranix.ZALRERIO.MachineData.XML;

namespace Jalranix.ZALRERIO.MachineData.UXML
{
    /// <summary>
    /// The class-level attribute is what lets UxmlVerifier inspect this type at all; without it the
    /// verifier finds no rules here and accepts any non-null instance.
    /// </summary>
    [UxmlVerification]
    public class UxmlSteelmat : UxmlNodeWithId
    {
        [XmlElement(ElementName = "COORDS", Order = 0)]
        [UxmlVerification(MinOccurs = 0)]
        public UxmlCoordsXYZ5 Coordinates { get; set; }
        [XmlIgnore, EditorBrowsable(EditorBrowsableState.Never)]
        public bool CoordinatesSpecified => Coordinates?.HasValues == true;

        [XmlElement(ElementName = "TURN", Order = 1)]
        [UxmlVerification(MinOccurs = 0, MinValue = 0, MaxValue = 1)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public byte TurnCode
        { 
            // True becomes 1 and false becomes 0, so the verified range 0..1 holds for every value
            // the getter returns.
            get => Convert.ToByte(Turn);
            // Only the byte 1 reads back as true; 0 and any other byte, such as 2, become false
            // without raising an error.
            set => Turn = value == Convert.ToByte(true);
        }
#pragma warning disable CA1822
        /// <summary>
        /// TURN is written only when Turn is true, so a false value is left out of the XML rather
        /// than written as 0.
        /// </summary>
        [XmlIgnore, EditorBrowsable(EditorBrowsableState.Never)]
        public bool TurnCodeSpecified => Turn;
#pragma warning restore CA1822
        [XmlIgnore]
        public bool Turn { get; set; } = false;

        [XmlElement(ElementName = "STOP_ON_TURNING_SIDE", Order = 2)]
        [UxmlVerification(MinOccurs = 0, MinValue = 0, MaxValue = 1)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public byte StopOnTurningSideCode
        {
            get => Convert.ToByte(StopOnTurningSide);
            // Same mapping as TURN: 1 becomes true and every other byte false.
            set => StopOnTurningSide = value == Convert.ToByte(true);
        }
#pragma warning disable CA1822
        /// <summary>
        /// STOP_ON_TURNING_SIDE is likewise omitted whenever the flag is false.
        /// </summary>
        [XmlIgnore, EditorBrowsable(EditorBrowsableState.Never)]
        public bool StopOnTurningSideCodeSpecified => StopOnTurningSide;
#pragma warning restore CA1822
        [XmlIgnore]
        public bool StopOnTurningSide { get; set; } = false;

        [XmlElement(ElementName = "DESIGNATION", Order = 3)]
        [UxmlVerification(MinOccurs = 0, MaxLength = 20)]
        public string Designation { get; set; }

        /// <summary>
        /// A null or empty designation is not written, and the verifier treats it as absent, so the
        /// 20-character limit applies only to non-empty text.
        /// </summary>
        [XmlIgnore, EditorBrowsable(EditorBrowsableState.Never)]
        public bool DesignationSpecified => !string.IsNullOrEmpty(Designation);

        [XmlElement(ElementName = "MAX_LENGTH", Order = 4)]
        [UxmlVerification(MinOccurs = 0, MinValue = 0, MaxValue = 99999)]
        public uint MaxLength { get; set; } = 0;

        /// <summary>
        /// Zero stands for an unset limit and is left out of the XML; verification still checks the
        /// stored value against 0..99999.
        /// </summary>
        [XmlIgnore, EditorBrowsable(EditorBrowsableState.Never)]
        public bool MaxLengthSpecified => MaxLength != default;

        [XmlElement(ElementName = "MAX_WIDTH", Order = 5)]
        [UxmlVerification(MinOccurs = 0, MinValue = 0, MaxValue = 99999)]
        public uint MaxWidth { get; set; } = 0;

        [XmlIgnore, EditorBrowsable(EditorBrowsableState.Never)]
        public bool MaxWidthSpecified => MaxWidth != default;

        [XmlElement(ElementName = "TYPE", Order = 6)]
        [UxmlVerification(MinOccurs = 0, MinValue = 0, MaxValue = 8)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public byte TypeCode
        {
            get => (byte)Type;
            set
            {
                // Any byte that is not a defined UxmlSteelmatType value throws, so an unknown TYPE
                // code fails here instead of producing an out-of-range enum.
                if (!Enum.IsDefined(typeof(UxmlSteelmatType), value))
                {
                    throw new InvalidOperationException("Undefined SteelmatType");
                }

                Type = (UxmlSteelmatType)value;
            }
        }

        /// <summary>
        /// The enum member whose value is zero is never written, because the default value counts
        /// as unspecified.
        /// </summary>
        [XmlIgnore, EditorBrowsable(EditorBrowsableState.Never)]
        public bool TypeCodeSpecified => Type != default;

        [XmlIgnore]
        public UxmlSteelmatType Type { get; set; }

        /// <summary>
        /// Verification allows at most two TEXTLINE entries of up to 20 characters each; an empty
        /// list passes the count and is not written.
        /// </summary>
        [XmlArray(ElementName = "INFO", Order = 7), XmlArrayItem(ElementName = "TEXTLINE")]
        [UxmlVerification(MinOccurs = 0, MaxOccurs = 2, MaxLength = 20)] 

        public List<string> Infos { get; set; } = new List<string>();

        [XmlIgnore, EditorBrowsable(EditorBrowsableState.Never)]
        public bool InfosSpecified => Infos?.Count > 0;

        /// <summary>
        /// With int.MaxValue the number of RODSTOCK entries is unbounded; each entry is then
        /// verified against its own type's rules.
        /// </summary>
        [XmlArray(ElementName = "RODSTOCKS", Order = 8), XmlArrayItem(ElementName = "RODSTOCK")]
        [UxmlVerification(MinOccurs = 0, MaxOccurs = int.MaxValue)]
        public List<UxmlRodstock> Rodstocks { get; set; } = new List<UxmlRodstock>();

        [XmlIgnore, EditorBrowsable(EditorBrowsableState.Never)]
        public bool RodstocksSpecified => Rodstocks?.Count > 0;

        [XmlArray(ElementName = "BRACED_GIRDERS", Order = 9), XmlArrayItem(ElementName = "BRACED_GIRDER")]
        [UxmlVerification(MinOccurs = 0, MaxOccurs = int.MaxValue)]
        public List<UxmlBracedGirder> BracedGirders { get; set; } = new List<UxmlBracedGirder>();

        [XmlIgnore, EditorBrowsable(EditorBrowsableState.Never)]
        public bool BracedGirdersSpecified => BracedGirders?.Count > 0;

        /// <summary>
        /// Defaults to null; the element is written only when the extension reports values, and a
        /// null extension passes verification as an absent optional value.
        /// </summary>
        [XmlElement(ElementName = "EXTENSION", Order = 10)]
        [UxmlVerification(MinOccurs = 0)]
        public UxmlExtension Extension { get; set; } = null;

        [XmlIgnore, EditorBrowsable(EditorBrowsableState.Never)]
        public bool ExtensionSpecified => Extension?.HasValues == true;
    }
}
