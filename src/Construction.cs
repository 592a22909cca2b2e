using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Construction : Building {
	public void AssignConstructionType(BuildingType buildingType) { }
	public void CompleteConstruction() { }
	public ItemList /*guess*/ cost;
	public BuildingType pendingBuildingType;
}
