using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildingData : PropertyList {
	public string activeRecipe;
	public object /*unknown*/ currentlyProducedRecipe;
	public int facingDir;
	public List<ItemSlot> inventory;
	public string isConstruction;
	public object /*unknown*/ productionProgress;
	public string productionState;
	public RecipeInstanceData recipeInstance;
	public uint targetID;
	public BuildingType type;
	public int upgradeLevel;
}
