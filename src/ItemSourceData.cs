/*
 * XML record of a target's ID, position, item type and inventory slots.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class ItemSourceData {
	[XmlAttribute("id")]
	public uint targetID;
	[XmlAttribute("p")]
	public string position;
	[XmlAttribute("t")]
	public ItemType item;

	public List<ItemSlot> inventory;
}
