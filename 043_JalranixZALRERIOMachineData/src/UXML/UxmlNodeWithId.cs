/*
 * Base that gives derived nodes a string ID written as an XML attribute.
 */
using System.Xml.Serialization;

namespace Jalranix.ZALRERIO.MachineData.UXML;

public abstract class UxmlNodeWithId
{
	[XmlAttribute(AttributeName = "ID")]
	public string Id { get; set; }
}
