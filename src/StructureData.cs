using System.Xml.Serialization;

/// <summary>
/// Saved structure state: what to recreate where, plus the subclass settings as properties.
/// </summary>
public class StructureData : PropertyList {
	[XmlAttribute("t")]
	public StructureType type;
	[XmlAttribute("p")]
	public string position;
	[XmlAttribute("d")]
	public int facingDir;
}
