using System.Xml.Serialization;

/// <summary>
/// A saved hotbar; its slots are the properties slot1..slot8.
/// </summary>
public class HotbarConfigData : PropertyList {
	[XmlAttribute("assignedSlot")]
	public int assignedSlot;
}
