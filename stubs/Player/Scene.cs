// Stand-in for Unity's scene files: builds the scenes in code as the player loads them. Objects are made
// inactive, given their components and fields, and then activated in an order that meets every Awake
// dependency (each object wakes when it is activated). Fields the editor set are set here; the rest get blank
// placeholders (Placeholders.Fill). Prefabs are Player.Prefab objects, built in ScenePrefabs.cs and SceneMenu.cs.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Object = UnityEngine.Object;

public static partial class Scene {
	// Layers: the code puts buildings and structures on Data.BuildingLayer (9); agents and conveyors sit on
	// AgentLayer; terrain, item sources and the rest stay on Default. Cursor previews go on Ignore Raycast (2).
	public const int AgentLayer = 10;
	public const int StaticSelectionMask = (1 << 0) | (1 << 9);
	public const int UniversalSelectionMask = StaticSelectionMask | (1 << AgentLayer);

	public static void BuildMain() {
		ResourceFiles.Install();
		GameObject eventSystem = SceneObject("EventSystem", typeof(EventSystem));

		GameObject startup = SceneObject("Startup Manager", typeof(StartupManager));
		StartupManager s = startup.GetComponent<StartupManager>();
		s.materialManagerPrefab = Prefab("Material Manager", typeof(MaterialManager));
		s.iconManagerPrefab = Prefab("Icon Manager", typeof(IconManager));
		s.prefabManagerPrefab = PrefabManagerPrefab();
		s.menuPrefab = MenuPrefab();
		s.tileHighlightManagerPrefab = Prefab("Tile Highlight Manager", typeof(TileHighlightManager));
		s.soundManagerPrefab = Prefab("Sound Manager", typeof(SoundManager));
		s.musicPlayerPrefab = MusicPlayerPrefab();
		s.timeManagerPrefab = Prefab("Time Manager", typeof(TimeManager));
		s.terrainManagerPrefab = TerrainManagerPrefab();
		s.platformStandalonePrefab = Prefab("Platform Standalone", typeof(PlatformStandalone));
		// No Steam platform code exists; its prefab is a blank placeholder.
		s.platformSteamPrefab = Player.Prefab("Platform Steam");

		GameObject gameManager = SceneObject("Game Manager", typeof(GameManager));
		GameObject blockManager = SceneObject("Block Manager", typeof(BlockManager));
		ResourceNoise(blockManager.GetComponent<BlockManager>());
		GameObject buildingManager = SceneObject("Building Manager", typeof(BuildingManager));
		GameObject agentManager = SceneObject("Agent Manager", typeof(AgentManager));
		GameObject targetManager = SceneObject("Target Manager", typeof(TargetManager));
		GameObject cameraRig = CameraRig();
		GameObject cursor = Cursor();

		GameObject[] awakeOrder = { eventSystem, startup, gameManager, blockManager, buildingManager, agentManager, targetManager, cameraRig, cursor };
		foreach (GameObject go in awakeOrder) Placeholders.FillAll(go);
		// The EventSystem first (Menu and the cursor read EventSystem.current every frame). StartupManager
		// makes the material, icon and prefab managers, the menu and the tile highlights, which GameManager
		// (item prefabs, icons) and CustomCursor (menus, tile highlights) need awake; the cursor comes last
		// since its first Select assignment refreshes every panel.
		foreach (GameObject go in awakeOrder) go.SetActive(true);
	}

	public static void BuildCircuit() { CircuitScene.Build(); }

	// Two blank songs of half a minute, at full volume.
	static GameObject MusicPlayerPrefab() {
		GameObject go = Prefab("Music Player", typeof(MusicPlayer));
		for (int i = 1; i <= 2; i++) {
			Song song = ScriptableObject.CreateInstance<Song>();
			song.name = "songs " + i;
			song.clip = new AudioClip { name = song.name, length = 30 };
			song.volumeAdjustment = 1;
			go.GetComponent<MusicPlayer>().songs.Add(song);
		}
		return go;
	}

	// The camera rig CameraManager turns and zooms: the manager's object, a vertical rotator, the main camera.
	static GameObject CameraRig() {
		GameObject rig = SceneObject("Camera Rig", typeof(CameraManager));
		CameraManager m = rig.GetComponent<CameraManager>();
		GameObject rotator = Child(rig, "Vertical Rotator");
		m.verticalRotator = rotator.transform;
		GameObject cam = Child(rotator, "Main Camera", typeof(Camera), typeof(TiltShift), typeof(ScreenSpaceAmbientOcclusion), typeof(Antialiasing));
		m.tiltShift = cam.GetComponent<TiltShift>();
		m.ambientOcclusion = cam.GetComponent<ScreenSpaceAmbientOcclusion>();
		m.antialiasing = cam.GetComponent<Antialiasing>();
		return rig;
	}

	// UserInput comes first on the object: CustomCursor's Awake already tells it the cursor mode.
	static GameObject Cursor() {
		GameObject go = SceneObject("Custom Cursor", typeof(UserInput), typeof(CustomCursor), typeof(CursorPreview));
		CustomCursor c = go.GetComponent<CustomCursor>();
		c.userInput = go.GetComponent<UserInput>();
		c.cursorPreview = go.GetComponent<CursorPreview>();
		c.staticSelectionMask = StaticSelectionMask;
		c.universalSelectionMask = UniversalSelectionMask;
		return go;
	}

	// A scene object: inactive until the scene activates it.
	internal static GameObject SceneObject(string name, params Type[] components) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// A prefab holding the components (those that are components yet), its empty fields filled.
	public static GameObject Prefab(string name, params Type[] components) {
		GameObject go = Player.Prefab(name);
		foreach (Type t in components) {
			if (typeof(Component).IsAssignableFrom(t)) go.AddComponent(t);
		}
		Placeholders.FillAll(go);
		return go;
	}

	// A child object, parented before its components are added (so nothing wakes under a prefab or an
	// inactive parent).
	public static GameObject Child(GameObject parent, string name, params Type[] components) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	public static Text Label(GameObject parent, string name, string text) {
		Text t = Child(parent, name, typeof(Text)).GetComponent<Text>();
		t.text = text;
		return t;
	}

	// A button named after its label, whose click calls the target's method (wired as the editor does).
	public static Button Button(GameObject parent, string label, Object target, string method) {
		GameObject go = Child(parent, label, typeof(Button));
		Label(go, "Text", label);
		Button b = go.GetComponent<Button>();
		Wire(b.onClick, target, method);
		return b;
	}

	public static void Wire(UnityEvent e, Object target, string method) { e.AddPersistentListener(target, method); }
	public static void Wire<T>(UnityEvent<T> e, Object target, string method) { e.AddPersistentListener(target, method); }
}
