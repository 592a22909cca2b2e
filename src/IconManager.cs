using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IconManager {
	public static IconManager /*guess*/ Instance;
	public static UnityEngine.Sprite SpriteForAccess(AccessType accessType) { return default; }
	public static UnityEngine.Sprite SpriteForAction(TargetAction action) { return default; }
	public static UnityEngine.Sprite SpriteForBuilding(BuildingType buildingType) { return default; }
	public static UnityEngine.Sprite SpriteForItem(ItemType currentItem) { return default; }
	public static UnityEngine.Sprite SpriteForLogic(LogicGateType logicGateType) { return default; }
	public static UnityEngine.Sprite SpriteForRecipe(Recipe recipe) { return default; }
	public static UnityEngine.Sprite SpriteForStatus(StatusType type) { return default; }
	public static UnityEngine.Texture TextureForItem(ItemType type) { return default; }
	public UnityEngine.Sprite backButton;
	public UnityEngine.Sprite invalidAction;
	public UnityEngine.Sprite terrainGenNoise;
	public UnityEngine.Sprite terrainGenStack;
}
