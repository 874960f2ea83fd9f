/*
 * Models one SLABDATE_PART of a slab record, which UxmlSlabDate holds in a list declared for one
 * or two entries. XmlSerializer orders elements by their Order values rather than by declaration
 * order. So IRON_PROJECTION, at Order 9, is written before ZERO_OFFSET, at Order 10, even though
 * ZERO_OFFSET is declared first. Every collection starts as an empty list. LAYER entries are
 * written as repeated sibling elements, while INFO, CONTOURS, CUTOUTS and the other arrays get a
 * wrapper element around their items. CONTOURS, ELEMENT_AREA, MAX_LENGTH and MAX_WIDTH have no
 * Specified flag and are always written. The product type is stored as an enumeration and
 * exchanged as a two-digit text code through ProductCode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Jalranix.ZALRERIO.MachineData.UXML
{
  /// <remarks/>
  [UxmlVerification]
  public class UxmlSlabDatePart : UxmlNodeWithId
  {
    /// <summary>
    /// The custom format pads with leading zeros to at least two digits. For example, product
    /// number 3 is written as "03", and 12 is written as "12".
    /// </summary>
    private const string ProductTypeStringFormat = "00";

    /// <remarks/>
    [XmlElement(ElementName = "PRODUCT", Order = 0)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinLength = 2, MaxLength = 2)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string ProductCode
    {
      // The code is not stored. It is rebuilt from ProductType on every read, so setting
      // ProductType directly changes what is serialized. The enumeration is taken as an int before
      // formatting so that the number, not the member name, is written.
      get => ((int)ProductType).ToString(ProductTypeStringFormat);
      // On deserialization the PRODUCT text arrives here and becomes the enumeration. For example,
      // "07" parses to 7.
      set
      {
        // Text that is not an integer, including null, cannot be turned into a product type.
        // Throwing here aborts the read instead of leaving a default product in place.
        if (!int.TryParse(value, out int productId))
          throw new InvalidOperationException("Invalid Product code in SLABDATE_PART.");
        // The parsed number is cast without checking it against the named members of
        // UxmlProductType. An unknown number is kept and written back by the getter.
        ProductType = (UxmlProductType)productId;
      }
    }

    /// <remarks/>
    [XmlIgnore]
    public UxmlProductType ProductType { get; set; }

    /// <remarks/>
    [XmlElement(ElementName = "ELEMENT_AREA", Order = 1)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0)]
    public double ElementPartArea { get; set; }

    /// <remarks/>
    [XmlElement(ElementName = "ELEMENT_WEIGHT", Order = 2)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0)]
    public double ElementPartWeight { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ElementPartWeightSpecified => ElementPartWeight.Gt(0);

    /// <remarks/>
    [XmlElement(ElementName = "PRODUCTION_THICKNESS", Order = 3)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0)]
    public uint ProductionThickness { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ProductionThicknessSpecified => ProductionThickness != 0u;

    /// <remarks/>
    [XmlElement(ElementName = "EXPOSITION_CLASS", Order = 4)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinLength = 0, MaxLength = 40)]
    public string ExpositionClass { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ExpositionClassSpecified => !string.IsNullOrEmpty(ExpositionClass);

    /// <remarks/>
    [XmlElement(ElementName = "CONCRETE_COVER", Order = 5)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MinValue = 0, MaxValue = 999)]
    public ushort ConcreteCover { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ConcreteCoverSpecified => ConcreteCover > 0;

    /// <remarks/>
    [XmlElement("LAYER", Order = 6)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = int.MaxValue)]
    public List<UxmlLayer> Layers { get; set; } = new List<UxmlLayer>();

    /// <remarks/>
    [XmlElement(ElementName = "MAX_LENGTH", Order = 7)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = short.MaxValue)]
    public ushort MaxLength { get; set; }

    /// <remarks/>
    [XmlElement(ElementName = "MAX_WIDTH", Order = 8)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = short.MaxValue)]
    public ushort MaxWidth { get; set; }

    /// <remarks/>
    [XmlElement(ElementName = "ZERO_OFFSET", Order = 10)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1)]
    public UxmlZeroOffset ZeroOffset { get; set; } = new UxmlZeroOffset();

    /// <remarks/>
    [XmlElement(ElementName = "IRON_PROJECTION", Order = 9)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlIronProjection IronProjection { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool IronProjectionSpecified => IronProjection?.HasValues ?? false;

    /// <remarks/>
    [XmlArray(ElementName = "INFO", Order = 11)]
    [XmlArrayItem(ElementName = @"TEXTLINE")]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 4, MaxLength = 20)]
    public List<string> Infos { get; set; } = new List<string>();

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool InfosSpecified => Infos?.Count > 0;

    /// <remarks/>
    [XmlArray(ElementName = "CONTOURS", Order = 12)]
    [XmlArrayItem(ElementName = @"CONTOUR", Type = typeof(UxmlContour))]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = int.MaxValue)]
    public List<UxmlContour> Contours { get; set; } = new List<UxmlContour>();

    /// <remarks/>
    [XmlArray(ElementName = "CUTOUTS", Order = 13)]
    [XmlArrayItem(ElementName = @"CUTOUT", Type = typeof(UxmlCutout))]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = int.MaxValue)]
    public List<UxmlCutout> Cutouts { get; set; } = new List<UxmlCutout>();

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool CutoutsSpecified => Cutouts?.Count > 0;

    /// <remarks/>
    [XmlArray(ElementName = "MOUNTPARTS", Order = 14)]
    [XmlArrayItem(ElementName = @"MOUNTPART", Type = typeof(UxmlMountpart))]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = int.MaxValue)]
    public List<UxmlMountpart> Mountparts { get; set; } = new List<UxmlMountpart>();

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool MountpartsSpecified => Mountparts?.Count > 0;

    /// <remarks/>
    [XmlArray(ElementName = "RODSTOCKS", Order = 15)]
    [XmlArrayItem(ElementName = @"RODSTOCK", Type = typeof(UxmlRodstock))]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = int.MaxValue)]
    public List<UxmlRodstock> Rodstocks { get; set; } = new List<UxmlRodstock>();

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool RodstocksSpecified => Rodstocks?.Count > 0;

    /// <remarks/>
    [XmlArray(ElementName = "BRACED_GIRDERS", Order = 16)]
    [XmlArrayItem(ElementName = @"BRACED_GIRDER", Type = typeof(UxmlBracedGirder))]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public List<UxmlBracedGirder> BracedGirders { get; set; } = new List<UxmlBracedGirder>();

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool BracedGirdersSpecified => BracedGirders?.Count > 0;

    /// <remarks/>
    [XmlElement(ElementName = "REINFORCEMENT", Order = 17)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlReinforcement Reinforcement { get; set; } = new UxmlReinforcement();

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ReinforcementSpecified => Reinforcement?.HasValues ?? false;

    /// <remarks/>
    [XmlArray(ElementName = "EXTIRONS", Order = 18)]
    [XmlArrayItem(ElementName = @"EXTIRON", Type = typeof(UxmlExtIron))]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public List<UxmlExtIron> ExtIrons { get; set; } = new List<UxmlExtIron>();

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ExtIronsSpecified => ExtIrons?.Count > 0;

    /// <remarks/>
    [XmlElement(ElementName = "EXTENSION", Order = 19)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlExtension Extension { get; set; }

    /// <remarks/>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ExtensionSpecified => Extension?.HasValues ?? false;
  }
}
