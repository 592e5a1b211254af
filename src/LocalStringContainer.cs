/*
 * Root object for XML deserialization of localized strings; each repeated LocalString element
 * becomes one keyed entry.
 */
using System.Xml.Serialization;

public class LocalStringContainer
{
	private LocalStringsCollection localStrings = new LocalStringsCollection();

	// Don't forget the XmlElement attribute
	[XmlElement(ElementName = "LocalString")]
	public LocalStringsCollection LocalStrings
	{
		get { return localStrings; }
		set { localStrings = value; }
	}
}
