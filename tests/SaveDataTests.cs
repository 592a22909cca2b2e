using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Xunit;

public class SaveDataTests {
	[Fact]
	public void BuildingDataRoundTripsThroughXml() {
		BuildingData data = new BuildingData();
		data.targetID = 7;
		data.type = BuildingType.LumberMill;
		data.upgradeLevel = 2;
		data.activeRecipe = RecipeType.SawPlank.ToString();
		data.productionState = ProductionState.Producing.ToString();
		data.AddInt("workersAssigned", 3);
		ItemSlot wood = new ItemSlot(SlotType.Input, ItemType.Wood, 8);
		wood.SetFillTypeAndCapacity(ItemType.Wood);
		wood.itemCount = 5;
		ItemSlot package = new ItemSlot(SlotType.Storage, ItemType.None, 4);
		package.SetFillTypeAndCapacity(Item.PackedItem(ItemType.Plank));
		package.itemCount = 1;
		data.inventory = new List<ItemSlot> { wood, package };
		data.recipeInstance = new RecipeInstanceData();
		data.recipeInstance.type = RecipeType.SawPlank;
		data.recipeInstance.progress = 0.5f;
		data.recipeInstance.inputs = new List<ItemCount> { new ItemCount(ItemType.Wood, 2) };
		data.recipeInstance.outputs = new List<ItemCount> { new ItemCount(ItemType.Plank, 1) };

		XmlSerializer serializer = new XmlSerializer(typeof(BuildingData));
		StringWriter writer = new StringWriter();
		serializer.Serialize(writer, data);
		string xml = writer.ToString();
		Assert.DoesNotContain("productionProgress", xml);
		BuildingData loaded = (BuildingData)serializer.Deserialize(new StringReader(xml));

		Assert.Equal(7u, loaded.targetID);
		Assert.Equal(BuildingType.LumberMill, loaded.type);
		Assert.Equal(2, loaded.upgradeLevel);
		Assert.Equal("SawPlank", loaded.activeRecipe);
		Assert.Null(loaded.isConstruction);
		Assert.Null(loaded.currentlyProducedRecipe);
		Assert.Equal(3, loaded.IntProperty("workersAssigned"));
		Assert.Equal(2, loaded.inventory.Count);
		Assert.Equal(ItemType.Wood, loaded.inventory[0].filledItemType);
		Assert.Equal(5, loaded.inventory[0].itemCount);
		Assert.Equal(8, loaded.inventory[0].rawCapacity);
		Assert.Equal(SlotType.Input, loaded.inventory[0].type);
		Assert.Equal(Item.PackedItem(ItemType.Plank), loaded.inventory[1].filledItemType);
		Assert.Equal(RecipeType.SawPlank, loaded.recipeInstance.type);
		RecipeInstance restored = loaded.recipeInstance.ToScriptableObject();
		Assert.Equal(0.5f, restored.progress);
		Assert.Equal(ItemType.Plank, restored.outputs[0].itemType);
	}
}
