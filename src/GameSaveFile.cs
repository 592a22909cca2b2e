using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A saved game, written whole as XML to persistentDataPath/name.xml. CameraManager also uses an
/// instance as a plain holder for the camera state.
/// </summary>
public class GameSaveFile {
	public static bool isSaving;

	public float version;
	public float mapCreateVersion;
	public bool creativeMode;
	public int teleportations;
	public int chunksPurchased;
	public ItemType activeResearchType;

	// What a bought chunk is generated from.
	public BiomeType biome;
	public int randomSeed;
	public bool flattenOrigin;
	public bool generateMapWithBaseRegion;
	public string baseOrigin;
	public List<ResourceGenData> resourceNoise;

	public float cameraElevation;
	public float cameraRotation;
	public float cameraZoom;
	public TransformData cameraTransform;

	// Saves from before chunk lists have none; their chunks are derived from the columns.
	public List<CoordData> chunks;
	public List<TerrainSaveData> terrain;
	public List<WaterData> water;
	public List<ItemSourceData> itemSources;
	public List<BuildingData> buildings;
	public List<StructureData> structures;
	public List<AgentData> agents;

	public List<ItemSlot> playerInventory;
	public List<ItemCount> researchInventory;
	public List<HotbarConfigData> hotbars;
	public TutorialManager tutorial;

	public GameSaveFile() {
	}

	public static string PathForName(string fileName) {
		return Path.Combine(Application.persistentDataPath, fileName + ".xml");
	}

	/// <summary>
	/// The file is read in full before the world is touched, so a missing or unreadable file leaves
	/// the current game as it is.
	/// </summary>
	public static LoadResult Load(string fileName) {
		string path = PathForName(fileName);
		if (!File.Exists(path)) {
			Debug.LogWarning("No save file at " + path);
			return LoadResult.NoSaveFileFound;
		}
		GameSaveFile file;
		try {
			using (FileStream stream = File.OpenRead(path)) {
				file = (GameSaveFile)new XmlSerializer(typeof(GameSaveFile)).Deserialize(stream);
			}
		} catch (Exception e) {
			Debug.LogError("Unable to read save file " + path + ": " + e.Message);
			return LoadResult.Error;
		}
		Debug.Log("Loading " + path);
		file.LoadGame();
		Debug.Log("Loaded " + path + ": " + Summary());
		return LoadResult.OK;
	}

	// The file menu and quick-save; the name becomes the game's current file.
	public static bool Save(string fileName) {
		if (!Write(fileName)) {
			return false;
		}
		GameManager.Instance.currentFileName = fileName;
		PlayerPrefs.SetString("LastSavedGame", fileName);
		return true;
	}

	public static void AutoSave() {
		Write(Data.AutosaveName);
	}

	static bool Write(string fileName) {
		string path = PathForName(fileName);
		isSaving = true;
		try {
			GameSaveFile file = new GameSaveFile();
			file.ReadGame();
			using (FileStream stream = File.Create(path)) {
				new XmlSerializer(typeof(GameSaveFile)).Serialize(stream, file);
			}
			GameManager.Instance.lastSavedVersion = file.version;
		} catch (Exception e) {
			Debug.LogError("Unable to save " + path + ": " + e);
			Menu.ShowTimedMessage(TextDisplay.Text("Save failed"));
			return false;
		} finally {
			isSaving = false;
		}
		GameManager.Instance.isSaveFileStale = false;
		TimeManager.timeSinceAutosave = 0f;
		Debug.Log("Saved " + path + ": " + Summary());
		return true;
	}

	// What the log tells of a saved or loaded game.
	static string Summary() {
		BuildingManager bm = BuildingManager.Instance;
		Building b = GameManager.Instance.baseToDisplay;
		return TerrainManager.Instance.terrainDictionary.Count + " chunks, " + bm.buildings.GetAllItems().Count + " buildings, "
			+ bm.structures.GetAllItems().Count + " structures, " + AgentManager.Instance.agents.Count + " agents, "
			+ bm.itemSources.Count + " item sources, " + GameManager.Instance.playerGold + " gold"
			+ (null == b ? "" : ", base at " + b.block.Position);
	}

	void ReadGame() {
		GameManager gm = GameManager.Instance;
		version = StartupManager.GameVersionFloat;
		mapCreateVersion = gm.mapCreateVersion;
		creativeMode = gm.creativeMode;
		teleportations = gm.teleportations;
		chunksPurchased = TerrainManager.Instance.chunksPurchased;
		activeResearchType = gm.activeResearchType;
		CameraManager.Instance.SaveCameraState(this);

		BlockManager bm = BlockManager.Instance;
		biome = bm.currentBiome;
		randomSeed = bm.randomSeed;
		flattenOrigin = bm.flattenOrigin;
		generateMapWithBaseRegion = bm.generateMapWithBaseRegion;
		baseOrigin = PositionData.Write(bm.baseOrigin);
		resourceNoise = new List<ResourceGenData>(bm.randomItemOffsets.Values);

		chunks = new List<CoordData>();
		foreach (Coord c in TerrainManager.Instance.terrainDictionary.Keys) {
			CoordData d = new CoordData();
			d.x = c.x;
			d.z = c.z;
			chunks.Add(d);
		}
		terrain = new List<TerrainSaveData>();
		foreach (TerrainColumn c in bm.terrainColumns.Values) {
			terrain.Add(new TerrainSaveData(c));
		}
		water = new List<WaterData>();
		foreach (WaterColumn w in WaterManager.Instance.waterColumnList) {
			WaterData d = new WaterData(w);
			d.AddPosition("p", w.Position);
			water.Add(d);
		}
		// Taken from the blocks, since growing sources are not listed in BuildingManager.
		itemSources = new List<ItemSourceData>();
		foreach (Block b in bm.blockList) {
			if (null != b.itemSource) {
				ItemSourceData d = b.itemSource.GetData();
				d.position = PositionData.Write(b.Position);
				itemSources.Add(d);
			}
		}
		buildings = new List<BuildingData>();
		foreach (Building b in BuildingManager.Instance.buildings.GetAllItems()) {
			BuildingData d = b.GetData();
			d.position = PositionData.Write(b.block.Position);
			buildings.Add(d);
		}
		structures = new List<StructureData>();
		foreach (Structure s in BuildingManager.Instance.structures.GetAllItems()) {
			structures.Add(s.GetData());
		}
		agents = new List<AgentData>();
		foreach (ItemAgent a in AgentManager.Instance.agents) {
			agents.Add(a.GetData());
		}
		foreach (AutoMover m in AgentManager.Instance.conveyors) {
			agents.Add(m.GetData());
		}

		playerInventory = gm._playerInventory.itemSlotList.itemSlots;
		researchInventory = gm.researchInventory.ItemCountList();
		hotbars = new List<HotbarConfigData>();
		foreach (HotbarConfigRecord r in gm.hotbarConfigRecords) {
			hotbars.Add(r.GetData());
		}
		tutorial = gm.tutorialManager;
	}

	/// <summary>
	/// Rebuilds the world as a new game builds it: terrain and its entities first, then one
	/// metadata and nav pass (which also links the access points skipped while loading), then the
	/// agents that stand on the nav, then the passes that need everything in place.
	/// </summary>
	void LoadGame() {
		GameManager gm = GameManager.Instance;
		BlockManager bm = BlockManager.Instance;
		BuildingManager bum = BuildingManager.Instance;
		GameManager.ClearMap();
		gm.isLoading = true;
		TargetManager.Instance.isLoading = true;

		gm.lastSavedVersion = version;
		gm.mapCreateVersion = mapCreateVersion;
		gm.creativeMode = creativeMode;
		gm.teleportations = teleportations;
		TerrainManager.Instance.chunksPurchased = chunksPurchased;
		gm.activeResearchType = activeResearchType;
		gm.tutorialManager = tutorial;
		// Costs are frozen here, so creative mode must be set first.
		Crafting.InitializeForGame();
		gm._playerInventory.InitializeFromSlots(playerInventory);
		gm.researchInventory.AddList(researchInventory);

		// The stack is made again from its biome and seed, as GenerateRandomMap made it.
		bm.currentBiome = biome;
		bm.flattenOrigin = flattenOrigin;
		bm.generateMapWithBaseRegion = generateMapWithBaseRegion;
		bm.baseOrigin = ReadPos(baseOrigin);
		bm.InitializeRandomSeed(randomSeed);
		bm.terrainGenStack = bm.GetGenStackForBiome(biome);
		bm.terrainGenStack.Initialize();
		bm.terrainGenStack.CacheCalculations();
		foreach (ResourceGenData d in resourceNoise) {
			bm.randomItemOffsets[d.itemType] = d;
		}

		if (null == chunks) {
			BackwardsCompatibility.InitTerrainContainersFromHeightmap(terrain);
		} else {
			bm.InitChunks(chunks);
		}
		foreach (TerrainSaveData t in terrain) {
			t.RestoreTerrain();
		}
		TerrainManager.ApplyTerrainModification();
		gm.isMapDisplayed = true;

		foreach (ItemSourceData d in itemSources) {
			ItemSource s = bm.CreateItemSource(d.item, ReadPos(d.position), d.targetID, false);
			s.inventory.InitializeFromSlots(d.inventory);
			s.CreateRandomRender();
			s.LoadFromData(d);
		}
		foreach (BuildingData d in buildings) {
			// A construction pit is saved as the type it will become.
			bool isConstruction = d.isConstruction == "1";
			Building b = bm.CreateBuilding(isConstruction ? BuildingType.Construction : d.type, ReadPos(d.position), d.facingDir, d.targetID, false);
			if (isConstruction) {
				// Set directly: AssignConstructionType would charge the gold a second time.
				((Construction)b).pendingBuildingType = d.type;
				d.type = BuildingType.Construction;
			}
			b.LoadFromData(d);
			if (b.type == BuildingType.Base) {
				gm.SetDisplayBase(b);
			}
		}
		foreach (StructureData d in structures) {
			Structure s = bm.CreateStructure(d.type, ReadPos(d.position), d.facingDir, false);
			s.LoadFromData(d);
		}
		foreach (WaterData d in water) {
			// Water sits where it was saved: on its column's floor, or on a dam, a wall or a bridge.
			WaterColumn w = WaterManager.Instance.CreateWaterColumn(bm.GetTerrain(d.PosForProperty("p")), d.PosForProperty("p"), d.fill, d.sourceFlag == "y");
			w.isActive = d.activeFlag == "y";
		}

		bm.CalculateAllMetadataAndMeshes();
		TerrainManager.Instance.CreateRevealTriggersForMissingTerrain();

		// Behaviours may point at any target, so they load once every agent exists.
		foreach (AgentData d in agents) {
			d.CreateAgent();
		}
		foreach (AgentData d in agents) {
			d.LoadBehavior();
		}
		TargetManager.Instance.isLoading = false;
		TargetManager.Instance.CalcIndex();

		foreach (LogicStructure s in bum.structureFinalizeQueue) {
			s.FinalizeLoadFromData();
		}
		bum.structureFinalizeQueue.Clear();
		foreach (Structure s in bum.structures.GetAllItems()) {
			s.CalcMetadata();
		}
		foreach (Building b in bum.buildings.GetAllItems()) {
			b.CalcMetadata();
			if (Building.LinkOnlyToClosest(b.type)) {
				bum.LoadBuildingConnected(b.type);
			} else {
				bum.LoadBuildingConnected(b);
			}
			b.FinalizeLoad();
		}
		bm.ScanAllConduits();
		bm.ScanAllChutes();
		bm.ScanAllManaPipes();
		bm.ScanAllOneWayModifiers();

		foreach (HotbarConfigData d in hotbars) {
			HotbarConfigRecord r = new HotbarConfigRecord();
			r.LoadFromData(d);
			gm.hotbarConfigRecords.Add(r);
		}
		Menu.Instance.hotbarPanel.LoadConfigRecord(gm.hotbarConfigRecords[0]);
		Menu.Instance.hotbarPanel.Show();

		CameraManager.Instance.RestoreCameraState(this);
		gm.OnGameObjectsLoaded();
	}

	static GridPos ReadPos(string s) {
		GridPos p;
		PositionData.ReadPosition(s, out p);
		return p;
	}
}
