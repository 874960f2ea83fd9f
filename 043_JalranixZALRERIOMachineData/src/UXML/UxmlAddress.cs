/*
 * Holds an address whose four optional text fields XmlSerializer writes as the NAME, STREET,
 * POST_CODE and PLACE elements, in that order. Each field carries verification limits: it may
 * occur at most once, and it may be up to 25 characters long, or 8 for the post code.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Jalranix.ZALRERIO.MachineData.UXML;

[UxmlVerification]
public class UxmlAddress
{
    #region properties

    /// <remarks />
    [XmlElement(ElementName = "NAME", Order = 0)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MaxLength = 25)]
    public string? Name { get; set; }

    /// <summary>
    /// XmlSerializer writes Name only while this is true, so both null and empty names are left out
    /// instead of being written as an empty element.
    /// </summary>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool NameSpecified => !string.IsNullOrEmpty(Name);

    /// <remarks />
    [XmlElement(ElementName = "STREET", Order = 1)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MaxLength = 25)]
    public string? Street { get; set; }

    /// <summary>
    /// Same rule for Street: an empty street is omitted.
    /// </summary>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool StreetSpecified => !string.IsNullOrEmpty(Street);

    /// <remarks />
    [XmlElement(ElementName = "POST_CODE", Order = 2)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MaxLength = 8)]
    public string? PostCode { get; set; }

    /// <summary>
    /// Same rule for PostCode: an empty post code is omitted.
    /// </summary>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool PostCodeSpecified => !string.IsNullOrEmpty(PostCode);

    /// <remarks />
    [XmlElement(ElementName = "PLACE", Order = 3)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1, MaxLength = 25)]
    public string? City { get; set; }

    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool PlaceSpecified => !string.IsNullOrEmpty(City);

    #endregion properties
}
