/*
 * Models the product element nested inside an order: identity text, a total thickness, a piece
 * count, three points given as X, Y and Z coordinates, and the CNCSlab holding the slab data. The
 * thickness and every coordinate are kept raw and written through a Rounded wrapper under the
 * original element name.
 */
using System.Xml.Serialization;
using CNCExport.Utils;

namespace CNCExport.Entity;

public class CNCProduct
{
    [XmlElement(Order = 0)]
    public string ElementNo { get; set; }

    [XmlElement(Order = 1)]
    public string ProductType { get; set; }

    [XmlIgnore] public double TotalThickness { get; set; }

    [XmlElement("TotalThickness", Order = 2)]
    public double TotalThicknessRounded
    {
        get { return Util.RoundOrZero(TotalThickness, 4); }
        set { TotalThickness = value; }
    }

    /// <summary>
    /// An int with no Specified partner, so it is always written, as 0 when never set.
    /// </summary>
    [XmlElement(Order = 3)]
    public int PieceCount { get; set; }



    /// <summary>
    /// Order values jump from 3 to 7 here. XmlSerializer only sorts by these numbers, so the gap
    /// does not create empty elements.
    /// </summary>
    [XmlIgnore] public double P1X { get; set; }

    [XmlElement("P1X", Order = 7)]
    public double P1XRounded
    {
        get { return Util.RoundOrZero(P1X, 4); }
        set { P1X = value; }
    }

    [XmlIgnore] public double P1Y { get; set; }

    [XmlElement("P1Y", Order = 8)]
    public double P1YRounded
    {
        get { return Util.RoundOrZero(P1Y, 4); }
        set { P1Y = value; }
    }

    [XmlIgnore] public double P1Z { get; set; }

    [XmlElement("P1Z", Order = 9)]
    public double P1ZRounded
    {
        get { return Util.RoundOrZero(P1Z, 4); }
        set { P1Z = value; }
    }

    [XmlIgnore] public double P2X { get; set; }

    [XmlElement("P2X", Order = 10)]
    public double P2XRounded
    {
        get { return Util.RoundOrZero(P2X, 4); }
        set { P2X = value; }
    }

    [XmlIgnore] public double P2Y { get; set; }

    [XmlElement("P2Y", Order = 11)]
    public double P2YRounded
    {
        get { return Util.RoundOrZero(P2Y, 4); }
        set { P2Y = value; }
    }

    [XmlIgnore] public double P2Z { get; set; }

    [XmlElement("P2Z", Order = 12)]
    public double P2ZRounded
    {
        get { return Util.RoundOrZero(P2Z, 4); }
        set { P2Z = value; }
    }

    [XmlIgnore] public double P3X { get; set; }

    [XmlElement("P3X", Order = 13)]
    public double P3XRounded
    {
        get { return Util.RoundOrZero(P3X, 4); }
        set { P3X = value; }
    }

    [XmlIgnore] public double P3Y { get; set; }

    [XmlElement("P3Y", Order = 14)]
    public double P3YRounded
    {
        get { return Util.RoundOrZero(P3Y, 4); }
        set { P3Y = value; }
    }

    [XmlIgnore] public double P3Z { get; set; }

    [XmlElement("P3Z", Order = 15)]
    public double P3ZRounded
    {
        get { return Util.RoundOrZero(P3Z, 4); }
        set { P3Z = value; }
    }


    [XmlElement(Order = 16)]
    public string AdditionInfo { get; set; }


    [XmlElement(Order = 19)]
    public string ItemPosition { get; set; }

    /// <summary>
    /// Starts as an empty CNCSlab, so a product built with the parameterless constructor still
    /// writes a Slab element; the other constructor replaces it with the passed object.
    /// </summary>
    [XmlElement(Order = 20)]
    public CNCSlab Slab = new CNCSlab();

    public CNCProduct()
    {
    }

    public CNCProduct(CNCSlab slb)
    {
        Slab = slb;
    }
};
