using System.Xml.Serialization;

/// <summary>
/// One key/value entry of a PropertyList, written as a Property element with two attributes.
/// </summary>
public class BehaviorProperty {
	[XmlAttribute("key")]
	public string key;
	[XmlAttribute("value")]
	public string value;

	public BehaviorProperty() {
	}

	public BehaviorProperty(string key, string value) {
		this.key = key;
		this.value = value;
	}
}
