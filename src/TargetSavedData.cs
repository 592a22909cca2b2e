using System.Xml.Serialization;

/// <summary>
/// A saved behaviour target: a node position, a structure at that node, or a target ID.
/// </summary>
public class TargetSavedData {
	[XmlAttribute("id")]
	public uint targetID;
	[XmlAttribute("n")]
	public string nodeString;
	[XmlAttribute("st")]
	public bool isTargetingStructure;
	[XmlAttribute("sp")]
	public bool isSpecified;
	[XmlAttribute("i")]
	public string itemType;
}
