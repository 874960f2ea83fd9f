/*
 * Models one order record for XmlSerializer output, written in ascending Order from OrderNo to
 * Product. Optional text fields each pair with a read-only XxxSpecified property that
 * XmlSerializer checks, so a null or empty value drops the element instead of writing an empty
 * tag. The area is kept raw and reaches the XML through a rounding wrapper that reuses the element
 * name. The nested CNCProduct is written last, as a child element with its own ordered fields.
 */
using System.Xml.Serialization;
using CNCExport.Utils;

namespace CNCExport.Entity;

public class CNCOrder
{
    /// <summary>
    /// Once any member sets Order, XmlSerializer requires it on every serialized member and fails
    /// when the serializer is built otherwise, so a new element here needs its own Order value.
    /// </summary>
    [XmlElement(Order = 0)]
    public string OrderNo { get; set; }

    [XmlElement(Order = 1)]
    public string Component { get; set; }

    [XmlElement(Order = 2)]
    public string Storey { get; set; }

    [XmlElement(Order = 3)]
    public string DrawingNumber { get; set; }

    /// <summary>
    /// With no Specified partner, DrawingDate is written whenever it is not null, even when empty.
    /// The same holds for OrderNo through DrawingNumber and for DrawingAuthor.
    /// </summary>
    [XmlElement(Order = 4)]
    public string DrawingDate { get; set; }

    [XmlElement(Order = 5)]
    public string DrawingRevision { get; set; }

    /// <summary>
    /// XmlSerializer writes DrawingRevision only when this is true, and without a setter the flag
    /// always follows the text: null or "" gives false and the element is left out.
    /// </summary>
    [XmlIgnore]
    public bool DrawingRevisionSpecified
    {
        get { return !string.IsNullOrEmpty(DrawingRevision); }
    }

    [XmlElement(Order = 6)]
    public string DrawingAuthor { get; set; }

    [XmlElement(Order = 7)]
    public string Comment { get; set; }

    [XmlIgnore]
    public bool CommentSpecified
    {
        get { return !string.IsNullOrEmpty(Comment); }
    }

    [XmlElement(Order = 8)]
    public string ImportSource { get; set; }

    [XmlIgnore]
    public bool ImportSourceSpecified
    {
        get { return !string.IsNullOrEmpty(ImportSource); }
    }

    [XmlElement(Order = 9)]
    public string ImportSourceType { get; set; }

    [XmlIgnore]
    public bool ImportSourceTypeSpecified
    {
        get { return !string.IsNullOrEmpty(ImportSourceType); }
    }

    [XmlElement(Order = 10)]
    public string DeliveryDate { get; set; }

    [XmlIgnore]
    public bool DeliveryDateSpecified
    {
        get { return !string.IsNullOrEmpty(DeliveryDate); }
    }

    /// <summary>
    /// The twenty GenericOrderInfo fields share one pattern: each takes the next Order value, 11
    /// through 30, and each is dropped when null or empty.
    /// </summary>
    [XmlElement(Order = 11)]
    public string GenericOrderInfo01 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo01Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo01); }
    }

    [XmlElement(Order = 12)]
    public string GenericOrderInfo02 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo02Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo02); }
    }

    [XmlElement(Order = 13)]
    public string GenericOrderInfo03 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo03Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo03); }
    }

    [XmlElement(Order = 14)]
    public string GenericOrderInfo04 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo04Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo04); }
    }

    [XmlElement(Order = 15)]
    public string GenericOrderInfo05 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo05Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo05); }
    }

    [XmlElement(Order = 16)]
    public string GenericOrderInfo06 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo06Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo06); }
    }

    [XmlElement(Order = 17)]
    public string GenericOrderInfo07 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo07Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo07); }
    }

    [XmlElement(Order = 18)]
    public string GenericOrderInfo08 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo08Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo08); }
    }

    [XmlElement(Order = 19)]
    public string GenericOrderInfo09 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo09Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo09); }
    }

    [XmlElement(Order = 20)]
    public string GenericOrderInfo10 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo10Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo10); }
    }

    [XmlElement(Order = 21)]
    public string GenericOrderInfo11 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo11Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo11); }
    }

    [XmlElement(Order = 22)]
    public string GenericOrderInfo12 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo12Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo12); }
    }

    [XmlElement(Order = 23)]
    public string GenericOrderInfo13 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo13Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo13); }
    }

    [XmlElement(Order = 24)]
    public string GenericOrderInfo14 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo14Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo14); }
    }

    [XmlElement(Order = 25)]
    public string GenericOrderInfo15 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo15Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo15); }
    }

    [XmlElement(Order = 26)]
    public string GenericOrderInfo16 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo16Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo16); }
    }

    [XmlElement(Order = 27)]
    public string GenericOrderInfo17 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo17Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo17); }
    }

    [XmlElement(Order = 28)]
    public string GenericOrderInfo18 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo18Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo18); }
    }

    [XmlElement(Order = 29)]
    public string GenericOrderInfo19 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo19Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo19); }
    }

    [XmlElement(Order = 30)]
    public string GenericOrderInfo20 { get; set; }

    [XmlIgnore]
    public bool GenericOrderInfo20Specified
    {
        get { return !string.IsNullOrEmpty(GenericOrderInfo20); }
    }

    [XmlElement(Order = 31)]
    public string ApplicationName { get; set; }

    [XmlIgnore]
    public bool ApplicationNameSpecified
    {
        get { return !string.IsNullOrEmpty(ApplicationName); }
    }

    [XmlElement(Order = 32)]
    public string ApplicationGUID { get; set; }

    [XmlIgnore]
    public bool ApplicationGUIDSpecified
    {
        get { return !string.IsNullOrEmpty(ApplicationGUID); }
    }

    [XmlElement(Order = 33)]
    public string ApplicationVersion { get; set; }

    [XmlIgnore]
    public bool ApplicationVersionSpecified
    {
        get { return !string.IsNullOrEmpty(ApplicationVersion); }
    }

    /// <summary>
    /// Raw area, kept out of the XML so code works with the unrounded value; OrderAreaRounded
    /// carries it to the OrderArea element.
    /// </summary>
    [XmlIgnore] public double OrderArea { get; set; }

    /// <summary>
    /// The getter passes the raw area through Util.RoundOrZero with 4 as the second argument. The
    /// setter stores its input into OrderArea unchanged, so reading an XML file fills the raw
    /// property.
    /// </summary>
    [XmlElement("OrderArea", Order = 34)]
    public double OrderAreaRounded
    {
        get { return Util.RoundOrZero(OrderArea, 4); }
        set { OrderArea = value; }
    }

    /// <summary>
    /// The test compares the raw OrderArea with Util.Eps rather than the rounded value, so the
    /// element appears only when the area is greater than that threshold.
    /// </summary>
    [XmlIgnore]
    public bool OrderAreaRoundedSpecified
    {
        get { return OrderArea > Util.Eps; }
    }

    /// <summary>
    /// A public field rather than a property, but still serialized because it is public. It starts
    /// as a new CNCProduct, so a Product element is written by default.
    /// </summary>
    [XmlElement(Order = 35)]
    public CNCProduct Product = new();

    /// <summary>
    /// Stores the given product reference; the header strings stay null here, so they are left out
    /// of the XML unless set later.
    /// </summary>
    public CNCOrder(CNCProduct product)
    {
        Product = product;
    }

    /// <summary>
    /// Sets the first four header fields to empty text so they are written as empty elements, while
    /// the other strings remain null and are omitted.
    /// </summary>
    public CNCOrder()
    {
        OrderNo = "";
        Component = "";
        Storey = "";
        DrawingNumber = "";
        Product = new CNCProduct();
    }
};
