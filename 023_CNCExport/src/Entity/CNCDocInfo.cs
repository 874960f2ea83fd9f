/*
 * Holds the major and minor version strings that XmlSerializer writes as the first two child
 * elements; the parameterless constructor sets both to empty text.
 */
using System.Xml.Serialization;

namespace CNCExport.Entity;

public class CNCDocInfo
{
    [XmlElement(Order = 0)]
    public string MajorVersion { get; set; }

    [XmlElement(Order = 1)]
    public string MinorVersion { get; set; }

    public CNCDocInfo(string majorVersion, string minorVersion)
    {
        MajorVersion = majorVersion;
        MinorVersion = minorVersion;
    }

    public CNCDocInfo()
    {
        MajorVersion = "";
        MinorVersion = "";
    }
}
