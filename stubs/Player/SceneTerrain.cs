// Stand-in for Unity's prefab files: what a new game needs, the terrain's prefabs (logic plane, reveal trigger,
// water column), the resource sources map generation places, the base and the worker, each with the collider the
// cursor finds it by; the map editor's parameter row; and the resource noise the editor set on the BlockManager.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene {
	static void TerrainPrefabs(PrefabManager m) {
		m.logicPlanePrefab = LogicPlanePrefab();
		m.terrainRevealTrigger = RevealTriggerPrefab();
		m.tree = TargetPrefab("Tree", typeof(Growable), Vector3.one);
		m.grain = TargetPrefab("Grain", typeof(Growable), Vector3.one);
		m.genericItemSource = TargetPrefab("Generic Item Source", typeof(ItemSource), Vector3.one);
		m.baseBuilding = TargetPrefab("Base", typeof(Base), Vector3.one);
		m.person = TargetPrefab("Person", typeof(Person), new Vector3(0.5f, 1f, 0.5f));
		m.person.layer = AgentLayer;
		m.person.GetComponent<Person>().type = ItemType.Worker;
	}

	// A resource source grows where the Perlin noise at position / scale passes the threshold.
	static void ResourceNoise(BlockManager bm) {
		bm.treeThreshold = 0.68f; bm.treeScale = 8f;
		bm.rockThreshold = 0.75f; bm.rockScale = 6f;
		bm.ironThreshold = 0.78f; bm.ironScale = 7f;
		bm.coalThreshold = 0.78f; bm.coalScale = 7f;
		bm.manaThreshold = 0.8f; bm.manaScale = 9f;
		bm.grainThreshold = 0.74f; bm.grainScale = 6f;
		bm.herbThreshold = 0.78f; bm.herbScale = 5f;
		bm.gemThreshold = 0.85f; bm.gemScale = 5f;
	}

	// A map editor parameter row: its label, an input field, a slider, a toggle and a function button, each
	// wired to the row as the editor did; the row shows the ones its value needs.
	static GameObject TerrainGenParameterRow() {
		GameObject go = Player.Prefab("Terrain Gen Parameter");
		Button b = go.AddComponent<Button>();
		TerrainGenUIParameter row = go.AddComponent<TerrainGenUIParameter>();
		row.buttonText = Label(go, "Label", "");
		Wire(b.onClick, row, "OnClick");
		row.inputField = Child(go, "Input", typeof(RectTransform), typeof(InputField)).GetComponent<InputField>();
		row.inputField.textComponent = Label(row.inputField.gameObject, "Text", "");
		Wire(row.inputField.onEndEdit, row, "OnInputSubmit");
		row.slider = Child(go, "Slider", typeof(Slider)).GetComponent<Slider>();
		Wire(row.slider.onValueChanged, row, "OnSliderChanged");
		row.toggle = Child(go, "Toggle", typeof(Toggle)).GetComponent<Toggle>();
		Wire(row.toggle.onValueChanged, row, "OnToggleChanged");
		row.button = Button(go, "Function", row, "OnButtonPressed");
		row.functionButtonText = row.button.GetComponentInChildren<Text>();
		Placeholders.Fill(row);
		return go;
	}

	// TerrainManager, WaterManager (with its water column prefab) and MeshManager share one prefab.
	static GameObject TerrainManagerPrefab() {
		GameObject go = Prefab("Terrain Manager", typeof(TerrainManager), typeof(WaterManager), typeof(MeshManager));
		go.GetComponent<WaterManager>().waterColumnPrefab = WaterColumnPrefab();
		return go;
	}

	// A flat plane at the logic layer, one chunk across once scaled.
	static GameObject LogicPlanePrefab() {
		GameObject go = Player.Prefab("Logic Plane");
		go.AddComponent<MeshFilter>();
		go.AddComponent<LogicPlane>().meshRenderer = go.AddComponent<MeshRenderer>();
		go.AddComponent<BoxCollider>().size = new Vector3(1f, 0.01f, 1f);
		return go;
	}

	// An invisible box over a missing chunk; its renderer only shows while the cursor is on it.
	static GameObject RevealTriggerPrefab() {
		GameObject go = Player.Prefab("Terrain Reveal Trigger");
		go.AddComponent<BoxCollider>().size = new Vector3(1f, 0.1f, 1f);
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.enabled = false;
		go.AddComponent<TerrainRevealTrigger>().highlightRenderer = r;
		return go;
	}

	// A resource source, building or agent: its inventory on the same object and a box for the cursor.
	static GameObject TargetPrefab(string name, Type targetType, Vector3 size) {
		GameObject go = Player.Prefab(name);
		Inventory inventory = go.AddComponent<Inventory>();
		((BehaviorTarget)go.AddComponent(targetType)).inventory = inventory;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.center = new Vector3(0f, size.y * 0.5f, 0f);
		Placeholders.FillAll(go);
		return go;
	}

	static GameObject WaterColumnPrefab() {
		GameObject go = Player.Prefab("Water Column");
		WaterColumn w = go.AddComponent<WaterColumn>();
		w.surfaceMeshFilter = go.AddComponent<MeshFilter>();
		w.surfaceRenderer = go.AddComponent<MeshRenderer>();
		w.surfaceBox = Child(go, "Surface Box", typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		return go;
	}
}
