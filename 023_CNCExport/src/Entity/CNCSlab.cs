/*
 * Models the slab element inside a product: descriptive text fields, measured values such as area,
 * weight, thickness and iron projections, and the lists of outlines and steel items. Each measured
 * value is a raw property that XmlSerializer ignores, paired with a wrapper that writes the
 * rounded number under the raw name. None of these elements has a Specified partner, so each
 * number is written even when zero and each string whenever it is not null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using CNCExport.Utils;

namespace CNCExport.Entity;

public class CNCSlab
{
    [XmlElement(Order = 0)]
    public string SlabNo { get; set; }

    [XmlElement(Order = 1)]
    public string PartType { get; set; }

    [XmlElement(Order = 2)]
    public string ProductAddition { get; set; }

    [XmlElement(Order = 3)]
    public string ProductionWay { get; set; }

    [XmlElement(Order = 4)]
    public string NumberOfMeansOfTransport { get; set; }

    [XmlElement(Order = 5)]
    public string TransportSequence { get; set; }

    [XmlElement(Order = 6)]
    public string PileLevel { get; set; }

    [XmlElement(Order = 7)]
    public string TypeOfUnloading { get; set; }

    [XmlElement(Order = 8)]
    public string MeansOfTransport { get; set; }

    [XmlElement(Order = 9)]
    public string ExpositionClass { get; set; }

    /// <summary>
    /// Raw slab area, which SlabAreaRounded carries into the XML. Its setter assigns back without
    /// rounding, so a value read from XML is kept as written.
    /// </summary>
    [XmlIgnore] public double SlabArea { get; set; }

    [XmlElement("SlabArea", Order = 10)]
    public double SlabAreaRounded
    {
        get { return Util.RoundOrZero(SlabArea, 4); }
        set { SlabArea = value; }
    }

    [XmlIgnore] public double SlabWeight { get; set; }

    [XmlElement("SlabWeight", Order = 11)]
    public double SlabWeightRounded
    {
        get { return Util.RoundOrZero(SlabWeight, 4); }
        set { SlabWeight = value; }
    }

    [XmlIgnore] public double ProductionThickness { get; set; }

    [XmlElement("ProductionThickness", Order = 12)]
    public double ProductionThicknessRounded
    {
        get { return Util.RoundOrZero(ProductionThickness, 4); }
        set { ProductionThickness = value; }
    }

    [XmlIgnore] public double MaxLength { get; set; }

    [XmlElement("MaxLength", Order = 13)]
    public double MaxLengthRounded
    {
        get { return Util.RoundOrZero(MaxLength, 4); }
        set { MaxLength = value; }
    }

    [XmlIgnore] public double MaxWidth { get; set; }

    [XmlElement("MaxWidth", Order = 14)]
    public double MaxWidthRounded
    {
        get { return Util.RoundOrZero(MaxWidth, 4); }
        set { MaxWidth = value; }
    }

    [XmlIgnore] public double IronProjectionLeft { get; set; }

    [XmlElement("IronProjectionLeft", Order = 15)]
    public double IronProjectionLeftRounded
    {
        get { return Util.RoundOrZero(IronProjectionLeft, 4); }
        set { IronProjectionLeft = value; }
    }

    [XmlIgnore] public double IronProjectionRight { get; set; }

    [XmlElement("IronProjectionRight", Order = 16)]
    public double IronProjectionRightRounded
    {
        get { return Util.RoundOrZero(IronProjectionRight, 4); }
        set { IronProjectionRight = value; }
    }

    [XmlIgnore] public double IronProjectionBottom { get; set; }

    [XmlElement("IronProjectionBottom", Order = 17)]
    public double IronProjectionBottomRounded
    {
        get { return Util.RoundOrZero(IronProjectionBottom, 4); }
        set { IronProjectionBottom = value; }
    }

    [XmlIgnore] public double IronProjectionTop { get; set; }

    [XmlElement("IronProjectionTop", Order = 18)]
    public double IronProjectionTopRounded
    {
        get { return Util.RoundOrZero(IronProjectionTop, 4); }
        set { IronProjectionTop = value; }
    }

    /// <summary>
    /// X, Y and Z have no XML wrapper and no Order value, so they are never written to the XML.
    /// </summary>
    [XmlIgnore] public double X { get; set; }

    [XmlIgnore] public double Y { get; set; }

    [XmlIgnore] public double Z { get; set; }

    /// <summary>
    /// XmlElement on a list makes XmlSerializer write each CNCOutline as its own Outline element,
    /// with no wrapping element. The jump in Order from 18 to 22 only affects sorting.
    /// </summary>
    [XmlElement(Order = 22)] public List<CNCOutline> Outline = new List<CNCOutline>();

    [XmlElement(Order = 23)] public List<CNCSteel> Steel = new List<CNCSteel>();

    /// <summary>
    /// Keeps the caller's list objects, so later changes to those lists show up in the serialized
    /// slab.
    /// </summary>
    public CNCSlab(List<CNCOutline> outlineList, List<CNCSteel> steelList)
    {
        Outline = outlineList;
        Steel = steelList;
    }

    public CNCSlab()
    {
    }
};
