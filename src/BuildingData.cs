using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Saved building state. currentlyProducedRecipe and productionProgress are only read from old
/// saves; they stay null, and unwritten, in new ones.
/// </summary>
public class BuildingData : PropertyList {
	[XmlAttribute("id")]
	public uint targetID;
	[XmlAttribute("p")]
	public string position;
	[XmlAttribute("t")]
	public BuildingType type;
	[XmlAttribute("lv")]
	public int upgradeLevel;
	[XmlAttribute("c")]
	public string isConstruction;
	[XmlAttribute("dir")]
	public int facingDir;
	[XmlAttribute("r")]
	public string activeRecipe;
	[XmlAttribute("ps")]
	public string productionState;

	public RecipeInstanceData recipeInstance;

	public List<ItemSlot> inventory;

	public string currentlyProducedRecipe;
	public string productionProgress;
}
