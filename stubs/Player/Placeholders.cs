// Stand-in for the references Unity's scene and prefab files held: gives every still-null serialized field of a
// component a blank placeholder, as a loaded scene is never missing them. Components become a child object
// (named after the field) holding that component, filled in turn; GameObject prefabs a blank prefab, other
// GameObjects a child object; Material, Sprite, Texture, AudioClip, Mesh and ScriptableObject fields blank
// assets; lists and arrays empty ones, but a clip list one blank clip; [Serializable] classes new instances, as Unity
// makes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Placeholders {
	// Fields the game itself assigns or creates at run time and tests against null: they stay null.
	// Written "Type.field" with the declaring type. Add a prefab's runtime fields here.
	public static readonly HashSet<string> runtimeFields = new HashSet<string> {
		"Menu.activeModalMenu", "Menu.buildingInventoryTargetPanel", "Menu.terrainPurchasePanel", "Menu.draggedInventoryItem",
		"Menu.currentDropTarget", "Menu.entityHighlightPanel", "Menu.entitySelectionPanel", "Menu.entityTargetingPanel",
		"MenuCategoryListPanel.selectedCategoryButton", "ListButton.parentListPanel",
		"ItemConveyor.terrainNode", "ItemConveyor.occupiedNode", "ItemConveyor.lastPathNode", "ItemConveyor.nextPathNode",
		"CustomCursor.cursorHitObject", "CustomCursor.cursorHitMenuObject", "CustomCursor.pickedUpAgent", "CustomCursor._selectedEntity",
		"CustomCursor.debugBehavStartObj", "CustomCursor.debugSelectedObj", "CustomCursor.debugHighlightedStructure",
		"CustomCursor.debugHighlightedItemSource",
		"GameManager.baseToDisplay", "GameManager.waterPlane", "GameManager._playerInventory", "GameManager.terrainParent",
		"GameManager.nodeParent", "GameManager.itemSourceParent", "GameManager.structureParent",
		"BlockManager.debugTerrainDetails", "ItemConveyor.agentDebug",
		"EntityHighlightPanel.behaviorTarget", "SelectionPanel.target", "TargetInventoryPanel.displayedTarget",
		"TerrainPurchasePanel.parentTrigger", "Building.currentlyProducingRecipe",
		"ItemConveyor.obstructionIndicator", "AutoMover.occupiedAutoPath", "RailCart.activeStop", "ItemAgent.targetTransformStart",
		"ItemAgent.targetTransformEnd", "Person.carriedItem", "PhysicalItemMover.renderObject", "ManaPipeItem.activeConsumer",
	};

	// Concrete stand-ins for abstract field types.
	static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type> {
		{ typeof(LayoutGroup), typeof(VerticalLayoutGroup) },
		{ typeof(Renderer), typeof(MeshRenderer) },
		{ typeof(Collider), typeof(BoxCollider) },
		{ typeof(Texture), typeof(Texture2D) },
	};

	static readonly Type[] assets = { typeof(Material), typeof(Sprite), typeof(Texture), typeof(Texture2D), typeof(AudioClip), typeof(Mesh), typeof(Shader) };

	public static void Fill(Component c) { Fill(c, 0); }

	// Fills each component of the object and of its children.
	public static void FillAll(GameObject go) {
		foreach (Component c in go.GetComponentsInChildren<Component>(true)) Fill(c);
	}

	static void Fill(Component c, int depth) {
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && !IsEngine(t); t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!Serialized(f) || runtimeFields.Contains(t.Name + "." + f.Name)) continue;
				object value = f.GetValue(c);
				if (value != null && !(value is Object o && o == null)) continue;
				value = Placeholder(c, f.FieldType, f.Name, depth);
				if (value != null) f.SetValue(c, value);
			}
		}
	}

	static bool Serialized(FieldInfo f) {
		return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
	}

	static bool IsEngine(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

	static object Placeholder(Component owner, Type type, string name, int depth) {
		if (type == typeof(GameObject)) {
			if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || owner.GetType().Name.EndsWith("PrefabManager")) {
				return Player.Prefab(name);
			}
			return Child(owner, name);
		}
		if (typeof(Component).IsAssignableFrom(type)) {
			Type made = concrete.TryGetValue(type, out Type c) ? c : type;
			// Four levels deep at most: a placeholder's own references (a panel's rows, a row's parts) are blank.
			if (made.IsAbstract || made == typeof(Component) || made == typeof(Behaviour) || made == typeof(MonoBehaviour) || depth > 3) return null;
			GameObject child = Child(owner, name);
			if (made == typeof(Transform)) return child.transform;
			Component added = child.AddComponent(made);
			if (!IsEngine(made)) Fill(added, depth + 1);
			return added;
		}
		if (Array.IndexOf(assets, type) >= 0 || typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) {
			Object asset = type == typeof(Material) ? new Material((Shader)null) : (Object)Activator.CreateInstance(concrete.TryGetValue(type, out Type a) ? a : type, true);
			asset.name = name;
			return asset;
		}
		if (type == typeof(List<AudioClip>)) return new List<AudioClip> { (AudioClip)Placeholder(owner, typeof(AudioClip), name, depth) };
		if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
		if (type == typeof(string)) return "";
		if (type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
			&& (type.Namespace == null || !type.Namespace.StartsWith("System")) && type.GetConstructor(Type.EmptyTypes) != null) {
			return Activator.CreateInstance(type);
		}
		return null;
	}

	// Parented before any component is added, so nothing wakes on a prefab or an inactive object.
	static GameObject Child(Component owner, string name) {
		GameObject child = new GameObject(name);
		child.transform.SetParent(owner.transform, false);
		return child;
	}
}
