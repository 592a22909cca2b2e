using System.Collections.Generic;
using System.Xml.Serialization;

public class ItemSourceData {
	[XmlAttribute("id")]
	public uint targetID;
	[XmlAttribute("t")]
	public ItemType item;

	public List<ItemSlot> inventory;
}
