/*
 * Each lookup builds a key from a category prefix and the enum's name, then reads a static cache,
 * so repeated calls with one key return the same object. Sprites and textures are cached apart, so
 * SpriteForItem and TextureForItem for one item give two objects with the same name. The caches
 * are static, so they work even before Awake sets Instance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out the icons for items, buildings, recipes and the rest. Missing art is a blank
/// placeholder, made once per key and named after it ("Item Wood").
/// </summary>
public class IconManager : MonoBehaviour {
	public static IconManager Instance;

	public Sprite terrainGenStack;
	public Sprite terrainGenNoise;
	public Sprite invalidAction;
	public Sprite backButton;

	static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
	static Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

	void Awake() {
		Instance = this;
	}

	public static Sprite SpriteForItem(ItemType currentItem) {
		return SpriteFor("Item " + currentItem);
	}

	public static Texture TextureForItem(ItemType type) {
		string key = "Item " + type;
		Texture texture;
		if (!textures.TryGetValue(key, out texture)) {
			texture = new Texture2D();
			texture.name = key;
			textures[key] = texture;
		}
		return texture;
	}

	public static Sprite SpriteForStatus(StatusType type) {
		return SpriteFor("Status " + type);
	}

	/// <summary>
	/// The key uses only recipe.type, so recipes of one type share a sprite.
	/// </summary>
	public static Sprite SpriteForRecipe(Recipe recipe) {
		return SpriteFor("Recipe " + recipe.type);
	}

	public static Sprite SpriteForLogic(LogicGateType logicGateType) {
		return SpriteFor("Logic " + logicGateType);
	}

	public static Sprite SpriteForBuilding(BuildingType buildingType) {
		return SpriteFor("Building " + buildingType);
	}

	public static Sprite SpriteForAction(TargetAction action) {
		return SpriteFor("Action " + action);
	}

	public static Sprite SpriteForAccess(AccessType accessType) {
		return SpriteFor("Access " + accessType);
	}

	static Sprite SpriteFor(string key) {
		Sprite sprite;
		// Entries are never removed, so each key keeps its sprite for the rest of the run.
		if (!sprites.TryGetValue(key, out sprite)) {
			sprite = new Sprite();
			sprite.name = key;
			sprites[key] = sprite;
		}
		return sprite;
	}
}
