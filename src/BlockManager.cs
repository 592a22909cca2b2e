/*
 * Owns the grid of blocks and terrain columns, and drives map generation and the placement of
 * buildings, structures, item sources and water on that grid. GenerateRandomMap seeds the
 * generators, creates chunks, picks a biome function stack and calls
 * BuildMapWithCurrentParameters, which loads heightmaps, picks a base origin and prepares
 * per-resource noise data that AddTerrainEntities later reads column by column. Edits queue
 * positions in modifiedPositionQueue, and ProcessMetadataQueue expands them by one ring of
 * neighbours and refreshes nav, water, path, building and structure data in a fixed order. Power
 * networks and mana pipes are rebuilt by rescans after changes. Awake must run first, since it
 * sets Instance and allocates every collection.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml.Serialization;

public class BlockManager : MonoBehaviour {

	public float fillSpeed = 10f;
	public float eqPoint = 0.8f;

	public bool generateMapWithBaseRegion;
	public bool flattenOrigin;
    public BiomeType currentBiome;

    /// <summary>
    /// Master seed last passed to InitializeRandomSeed; both generators below start from it.
    /// </summary>
    public int randomSeed;
    /// <summary>
    /// Source for GetRandomTerrainSeed; it stays null until InitializeRandomSeed runs, so
    /// GetRandomTerrainSeed throws a NullReferenceException before that.
    /// </summary>
    private System.Random terrainSeedGenerator;
    /// <summary>
    /// Drawn from separately from terrainSeedGenerator, two values per RandomNoiseOffset call, so
    /// resource offsets do not shift with how many terrain seeds were taken.
    /// </summary>
    private System.Random terrainOffsetGenerator;

	/// <summary>
	/// Starting bound for the corner scan in FillDataForCorners; corners at or beyond ±1000 cannot
	/// replace it.
	/// </summary>
	private float universeMax = 1000f;
	/// <summary>
	/// Heights at or below -0.125 get no mineral, gem, wood, grain, herb or mana sources in
	/// DrawEntityForColumn, and BasicTerrainHeight does not scale them when flattenOrigin is set.
	/// </summary>
	public static float seaLevel = -0.125f;

    /// <summary>
    /// Block position of the starting area set by SelectBaseOrigin; PostProcessBaseRegion flattens
    /// around it and DrawEntityForColumn measures distances from its world x and z.
    /// </summary>
    public GridPos baseOrigin;

    public Material dirtMaterial;
    public Material grassMaterial;
    public Material stoneMaterial;
    public Material sandMaterial;

    public GameObject waterBlockPrefab;
    public GameObject terrainPrefab;

    public List<Dam> dams;

    /// <summary>
    /// Every WaterBlock created by CreateWater is appended here; DestroyBlock removes a block's
    /// water from it.
    /// </summary>
    public List<WaterBlock> waterBlocks;
    public List<WaterBlock> waterBlocksToDestroy;

    /// <summary>
    /// Half-height of the vertical scan in HighestBuilding: rows 32 down to -32, 65 rows in all.
    /// </summary>
    public int heightRadius = 32;

    // GridData building area 
    private List<Block> convertTargets;
    public AnimationCurve terrainCurve;

    public AnimationCurve kneeCurvePositive;
    public AnimationCurve kneeCurveNegative;

    /// <summary>
    /// Assigned in Awake; static helpers such as Log, HighestBuilding, CreateVectorForPos and
    /// GetRandomTerrainSeed dereference it.
    /// </summary>
    private static BlockManager _instance;
    public GameObject debugTerrainDetails;
    public object selectedObjectType;

    public static BlockManager Instance {
        get { return _instance; }
    }

	private GameManager gm {
		get {return GameManager.Instance; }
	}

    public static bool isTerrainOneLayered;

    /// <summary>
    /// GetTerrain always looks up with y forced to 0; RemoveTerrainColumn keeps the key but maps it
    /// to null.
    /// </summary>
    public Dictionary<GridPos, TerrainColumn> terrainColumns; 

    /// <summary>
    /// Position lookup for blocks; blockList holds the same blocks for ordered iteration.
    /// DestroyBlock leaves the key mapped to null, so GetBlock returns null for it.
    /// </summary>
    private Dictionary<GridPos, Block> blocks;
    public List<Block> blockList;
    /// <summary>
    /// Positions whose derived data must be recomputed; ProcessMetadataQueue expands, processes and
    /// clears it.
    /// </summary>
    public List<GridPos> modifiedPositionQueue;

    /// <summary>
    /// Old row to new row mappings recorded by QueueForRemap during one
    /// ClampOrFillTerrainToWorldHeight call and cleared at its end.
    /// </summary>
    public Dictionary<GridPos, GridPos> remappingDictionary;
    /// <summary>
    /// Conveyors lifted off their nav node during a terrain edit, keyed to the position they are to
    /// be reseated at once nav data is rebuilt.
    /// </summary>
    public Dictionary<ItemConveyor, GridPos> conveyorsToRemap;

    public bool showDebug;

    public float treeThreshold;
    public float treeScale;
    public float rockThreshold;
    public float rockScale;
    public float ironThreshold;
    public float ironScale;
    public float manaThreshold;
    public float manaScale;
    public float lakeThreshold;
    public float lakeScale;
    public float grainThreshold;
    public float grainScale;
    public float herbThreshold;
    public float herbScale;
    public float coalThreshold;
    public float coalScale;
    public float gemThreshold;
    public float gemScale;

    /// <summary>
    /// Per-resource offset, threshold and scale, filled by InitializeDefaultItemGenData and read by
    /// TestForItemSource; emptied by ClearGridData.
    /// </summary>
    public Dictionary<ItemType, ResourceGenData> randomItemOffsets;

    /// <summary>
    /// Stack sampled by BasicTerrainHeight; GenerateRandomMap replaces or rerandomizes it and
    /// ClearGridData destroys and nulls it.
    /// </summary>
    public TerrainGenFunctionStack terrainGenStack;

	/// <summary>
	/// Allocates every list and dictionary the other methods use and publishes Instance, so any
	/// call that reaches BlockManager before this Awake finds Instance null. It also creates host
	/// objects for NavManager and DebugCommands at the origin, and an empty parent for terrain
	/// detail objects that SetAsFirstSibling moves to the top of its hierarchy level.
	/// </summary>
	void Awake() {
        randomItemOffsets = new Dictionary<ItemType, ResourceGenData>();
		_instance = this;
        selectedObjectType = null;
		waterBlocks = new List<WaterBlock>();
        waterBlocksToDestroy = new List<WaterBlock>();
        convertTargets = new List<Block>();
        dams = new List<Dam>();
        modifiedPositionQueue = new List<GridPos>();
        blocks = new Dictionary<GridPos, Block>();
        terrainColumns = new Dictionary<GridPos, TerrainColumn>();
        blockList = new List<Block>();

        GameObject navObj = new GameObject();
        navObj.transform.position = Vector3.zero;
        navObj.name = "Nav Manager";
        navObj.AddComponent<NavManager>();

        GameObject debugObj = new GameObject();
        debugObj.transform.position = Vector3.zero;
        debugObj.name = "Debug Commands";
        debugObj.AddComponent<DebugCommands>();

        debugTerrainDetails = new GameObject();
        debugTerrainDetails.transform.position = Vector3.zero;
        debugTerrainDetails.name = "Terrain Detail Objects";
        debugTerrainDetails.transform.SetAsFirstSibling();

        remappingDictionary = new Dictionary<GridPos, GridPos>();
        conveyorsToRemap = new Dictionary<ItemConveyor, GridPos>();
	}

    /// <summary>
    /// Create the initial map terrain data
    /// </summary>
    public void InitTerrain(int chunkRadius) {
        // Half-open range from -chunkRadius to chunkRadius - 1 on both axes: chunkRadius 2 creates
        // 4 by 4 = 16 chunks around the origin, and 0 creates none.
        for (int x = -chunkRadius; x < chunkRadius; x++) {
            for (int z = -chunkRadius; z < chunkRadius; z++) {
                TerrainManager.Instance.Create(new Coord(x, z), true);
            }
        }
    }

    /// <summary>
    /// Create terrain chunks from the save file
    /// </summary>
    public void InitChunks(List<CoordData> chunkCoordinates) {
        // One chunk per saved coordinate, created with the same flag InitTerrain passes.
        for (int i = 0; i < chunkCoordinates.Count; i++) {
            CoordData c = chunkCoordinates[i];
            TerrainManager.Instance.Create(new Coord(c.x, c.z), true);
        }
    }

    /// <summary>
    /// Static, but reads Instance.showDebug, so it needs Awake to have run.
    /// </summary>
    public static void Log(string s) {
        if (Instance.showDebug) {
            Debug.Log(s);
        }
    }
		
    /// <summary>
    /// Each GetStack method builds a new stack on every call; GenerateRandomMap destroys the
    /// previous stack before storing a new one, so the caller owns the returned object.
    /// </summary>
    public TerrainGenFunctionStack GetStackPlateausAndLakes() {
        TerrainGenFunctionStack t_Plateaus = TerrainGenFunctionStack.Create();
        t_Plateaus.displayName = "Plateaus";

		TerrainGenFunctionNoise f_TopLayer = TerrainGenFunctionNoise.Create(21f, 9f);
		f_TopLayer.displayName = "Noise";
		f_TopLayer.kneeAngle = -0.9f;
		f_TopLayer.kneeSize = 1f;
		f_TopLayer.lowCompression = 0.1f;
		f_TopLayer.localOffset = 0.85f;
		f_TopLayer.globalOffset = -1.2f;
		t_Plateaus.functions.Add(f_TopLayer);

		TerrainGenFunctionNoise f_Background = TerrainGenFunctionNoise.Create(42f, 2.5f);
		f_Background.displayName = "Background Noise";
		// Only the second function sets blend here; the first keeps whatever Create gives it.
		f_Background.blend = TerrainGenBlend.Max;
        t_Plateaus.functions.Add(f_Background);

        return t_Plateaus;
    }

    /// <summary>
    /// Stack with no functions, returned by GetGenStackForBiome for any biome its switch does not
    /// list.
    /// </summary>
    public TerrainGenFunctionStack GetStackFlat() {
        TerrainGenFunctionStack t_Plateaus = TerrainGenFunctionStack.Create();
        t_Plateaus.displayName = "Flat";

        return t_Plateaus;
    }

    public TerrainGenFunctionStack GetStackArchipelago() {

        // Three noise functions; only the second sets a Max blend, the first and third keep the
        // default from Create.
        TerrainGenFunctionStack t_Archipelago = TerrainGenFunctionStack.Create();
        t_Archipelago.displayName = "Archipelago";
        
		TerrainGenFunctionNoise f1 = TerrainGenFunctionNoise.Create(27f, 16.5f);
		f1.displayName = "Archipelago Noise";
		f1.lowCompression = 0.49f;
		f1.highCompression = 0.64f;
		f1.cutoffHigh = 0.48f;
		f1.globalOffset = 6f;
        t_Archipelago.functions.Add(f1);

		TerrainGenFunctionNoise f2 = TerrainGenFunctionNoise.Create(18f, 25f);
		f2.displayName = "Archipelago Noise2";
		f2.kneeAngle = -0.18f;
		f2.kneePos = 0.36f;
		f2.kneeSize = 0.59f;
		f2.ridge = 0.96f;
		f2.lowCompression = 0.6f;
		f2.highCompression = 0.64f;
		f2.cutoffHigh = 0.5f;
		f2.globalOffset = 1f;
		f2.blend = TerrainGenBlend.Max;
		t_Archipelago.functions.Add(f2);

		TerrainGenFunctionNoise f3 = TerrainGenFunctionNoise.Create(24f, 2.5f);
		f3.displayName = "Archipelago Noise 3";
        t_Archipelago.functions.Add(f3);

        return t_Archipelago;
    }

    public TerrainGenFunctionStack GetStackMountainLakes2() {

        TerrainGenFunctionStack t = TerrainGenFunctionStack.Create();
        t.displayName = "Mountains";

		TerrainGenFunctionNoise n1 = TerrainGenFunctionNoise.Create(35f, 19f);
		n1.displayName = "Mountain Noise";
		n1.kneeAngle = 0.96f;
		n1.kneePos = -0.22f;
		n1.kneeSize = 0.33f;
		n1.lowCompression = 0.3f;
		n1.highCompression = 0.75f;
		n1.globalOffset = 6.4f;
        t.functions.Add(n1);

		TerrainGenFunctionNoise n2 = TerrainGenFunctionNoise.Create(42f, 2.5f);
		n2.displayName = "Mountain Noise 2";
        t.functions.Add(n2);

        return t;
    }

    public TerrainGenFunctionStack GetStackMountainLakes() {

        TerrainGenFunctionStack t_Mountain = TerrainGenFunctionStack.Create();
        t_Mountain.displayName = "Mountains";

		TerrainGenFunctionNoise n1 = TerrainGenFunctionNoise.Create(27f, 19f);
		n1.displayName = "Mountain Noise";
		n1.kneeAngle = 0.9f;
		n1.kneePos = -0.1f;
		n1.kneeSize = 0.35f;
		n1.highCompression = 0.95f;
		n1.globalOffset = 6f;
        t_Mountain.functions.Add(n1);

		TerrainGenFunctionNoise n2 = TerrainGenFunctionNoise.Create(42f, 2.5f);
		n2.displayName = "Mountain Noise 2";
        t_Mountain.functions.Add(n2);

        return t_Mountain;
    }

    public TerrainGenFunctionStack GetStackSuperFlat() {
        TerrainGenFunctionStack t_SuperFlat = TerrainGenFunctionStack.Create();
        t_SuperFlat.displayName = "SuperFlat";
        
		TerrainGenFunctionNoise f1 = TerrainGenFunctionNoise.Create(25f, 0.75f);
		f1.displayName = "SuperFlat noise";
		f1.globalCutoffHigh = 0f;
		t_SuperFlat.functions.Add(f1);

        return t_SuperFlat;
    }

    /// <summary>
    /// Same as the Flat stack apart from displayName; GetGenStackForBiome picks it for
    /// BiomeType.Empty.
    /// </summary>
    public TerrainGenFunctionStack GetStackEmpty() {
        TerrainGenFunctionStack t_Empty = TerrainGenFunctionStack.Create();
        t_Empty.displayName = "Empty";

        return t_Empty;
    }

    public TerrainGenFunctionStack GetStackVolcanicIslands() {

        TerrainGenFunctionStack t1 = TerrainGenFunctionStack.Create();
        t1.displayName = "Volcanic Islands";
        
		TerrainGenFunctionNoise n1 = TerrainGenFunctionNoise.Create(21.2f, 19f);
		n1.displayName = "Island Noise";
        n1.kneeAngle = 0.95f;
        n1.kneePos = 0.2f;
        n1.kneeSize = 0.85f;
        n1.ridge = 0.85f;
        
        n1.lowCompression = 0.35f;
        n1.highCompression = 0.85f;
        
        t1.functions.Add(n1);

		TerrainGenFunctionNoise f2 = TerrainGenFunctionNoise.Create(42f, 2.5f);
		f2.displayName = "Background Noise";
        t1.functions.Add(f2);

        return t1;
    }

    public TerrainGenFunctionStack GetStackPlainsAndRivers() {

        // Builds a nested stack: the Rivers noise is the first function of t1 and the Plains
        // sub-stack t2, with a Max blend and a comparator mask, is its second.
        TerrainGenFunctionStack t1 = TerrainGenFunctionStack.Create();
        t1.displayName = "Plains And Rivers";
        
        // SET UP CHANNEL
		TerrainGenFunctionNoise n1 = TerrainGenFunctionNoise.Create(55f, -10f);
		n1.displayName = "Rivers";
        n1.ridge = 0.36f;
        n1.globalOffset = 4f;
        n1.globalCutoffHigh = 0f;
        t1.functions.Add(n1);

        // SET UP REGULAR PLAINS
        TerrainGenFunctionStack t2 = TerrainGenFunctionStack.Create();
        t2.blend = TerrainGenBlend.Max;
        t2.displayName = "Plains";

		TerrainGenFunctionNoise n2 = TerrainGenFunctionNoise.Create(25f, 4f);
		n2.displayName = "Plains Noise";
        n2.kneeAngle = 0.5f;
        n2.kneePos = -1f;
        n2.kneeSize = 0.7f;
        n2.localOffset = 0.4f;
        t2.functions.Add(n2);

        t1.functions.Add(t2);

		// GreaterEqualThan with 0 becomes the input mask of the plains sub-stack.
		TerrainGenFunctionComparator c1 = TerrainGenFunctionComparator.Create(MathOperator.GreaterEqualThan, 0f);
		c1.displayName = "Plains Mask";
        t2.inputMask = c1;

        return t1;
    }

    public void BuildMapWithCurrentParameters() {
        // The stack caches before DrawBlocks loads heightmaps and picks the base origin; a null
        // terrainGenStack throws here.
        terrainGenStack.CacheCalculations();
        DrawBlocks();
    }

    public TerrainGenFunctionStack GetGenStackForBiome(BiomeType type) {
        // Each biome gets a freshly built stack; values not listed fall to the Flat stack.
        switch(type) {
            case BiomeType.Archipelago:
            return GetStackArchipelago();
            case BiomeType.MountainLakes:
            return GetStackMountainLakes();
            case BiomeType.PlainsRivers:
            return GetStackPlainsAndRivers();
            case BiomeType.Plateaus:
            return GetStackPlateausAndLakes();
            case BiomeType.VolcanicIslands:
            return GetStackVolcanicIslands();
            case BiomeType.SuperFlat:
            return GetStackSuperFlat();
            case BiomeType.Empty:
            return GetStackEmpty();
            default:
            return GetStackFlat();
        }
    }

    /// <summary>
    /// Full regeneration in order: clear, size, seed, chunks, function stack, then
    /// BuildMapWithCurrentParameters.
    /// </summary>
    public void GenerateRandomMap(BiomeType biomeType, MapSizeType mapSize) {
		GameManager.ClearMap();

        int diameter = DiameterForMapSizeType(mapSize);
        // mapSize holds the diameter in cells from DiameterForMapSizeType, for example 128 for
        // Medium.
        GameManager.Instance.mapSize = diameter;

        if (null != GameManager.Instance.waterPlane) {
            // Water plane scaled to diameter / 10 on x and z: Medium (128) gives 12.8,
            // ExtremeLarge (512) gives 51.2.
            float s = ((float)GameManager.Instance.mapSize) / 10f;
            GameManager.Instance.waterPlane.transform.localScale = new Vector3(s, 1f, s);
        }

        // The master seed comes from GameManager's rng, so the map depends on that generator's
        // state at this moment.
        InitializeRandomSeed(
            GameManager.Instance.rng.Next(0, int.MaxValue)
        );

        Debug.Log("Init terrain");
		// Chunks are created only when terrainDictionary is empty; chunks that already exist are
		// reused as they are.
		if (TerrainManager.Instance.terrainDictionary.Count == 0) {
            int tSize = TerrainManager.terrainSize;

            // chunkRadius is half the diameter in cells and initRadius that half in chunks, with
            // integer division: if terrainSize were 32, Medium gives 64 / 32 = 2 and
            // InitTerrain(2) creates 16 chunks; a quotient of 0 creates none.
            int chunkRadius = diameter/ 2;
            int initRadius = chunkRadius / tSize;

			InitTerrain(initRadius);
		}

        // Generate or modify the random stack
        if (null == terrainGenStack || currentBiome != biomeType) {
            currentBiome = biomeType;
            Debug.Log("CREATING NEW GEN STACK");

            if (null != terrainGenStack) {
                terrainGenStack.Destroy();
            }
            
            terrainGenStack = GetGenStackForBiome(biomeType);
            terrainGenStack.Initialize();
		} else {
            terrainGenStack.ReRandomize();
        }

		BuildMapWithCurrentParameters();
	}

    /// <summary>
    /// Both generators get the same seed, so equal seeds reproduce equal terrain seeds and resource
    /// offsets as long as calls happen in the same order.
    /// </summary>
    public void InitializeRandomSeed(int masterSeed) {
		randomSeed = masterSeed;

		terrainSeedGenerator = new System.Random(masterSeed);
		terrainOffsetGenerator = new System.Random(masterSeed);
    }

    public void CreateGridItems() {
    }

    public void HideGridItems() {

    }

    /// <summary>
    /// Looks up the column with y forced to 0, so any row of the column finds it.
    /// </summary>
    public TerrainColumn GetTerrain(int x, int z) {
        TerrainColumn c;
        GridPos key = new GridPos(x, 0, z);

        if (terrainColumns.TryGetValue(key, out c)) {
            return c;
        } 
        return null;
    }

    public TerrainColumn GetTerrain(GridPos p) {
        TerrainColumn c;
        // p.y is discarded; only x and z select the column.
        GridPos key = new GridPos(p.x, 0, p.z);

        if (terrainColumns.TryGetValue(key, out c)) {
            return c;
        } 
        return null;
    }

    /// <summary>
    /// The key stays with a null value instead of being removed, so GetTerrain returns null for
    /// this position afterwards.
    /// </summary>
    public void RemoveTerrainColumn(TerrainColumn c) {
        if (c == null) { return; }
        Debug.LogWarning("!!! REMOVING TERRAIN COLUMN " + c.position);
        terrainColumns[c.position] = null;
    }

    public float GetWorldTerrainMin(Block b) {
        // Returns 0f silently for a null block, and 0f with an error log when the column is
        // missing or null.
        if (b == null) { return 0f; }
        TerrainColumn c;
        GridPos key = new GridPos(b.Position.x, 0, b.Position.z);

        if (terrainColumns.TryGetValue(key, out c) && c != null) {
            return c.globalMin;
        }

        Debug.LogError("No terrain column for position " + b.Position);
        return 0f;
    }

    /// <summary>
    /// y is divided by blockHeight to turn world height into a block row.
    /// </summary>
    public static GridPos ClosestBlockPos(Vector3 vector) {
        // x and z are floored directly and y is floored after dividing by blockHeight; x = 2.7, z
        // = -0.2 gives x 2, z -1.
        return new GridPos(
            Mathf.FloorToInt(vector.x),
            Mathf.FloorToInt(vector.y / GridPos.blockHeight),
            Mathf.FloorToInt(vector.z)
        );
    }

    public Block GetBlock(GridPos p) {
        Block b;
        if (blocks.TryGetValue(p, out b)) {
            return b;
        }
        return null;
    }

    public Block GetBlock(int x, int y, int z) {
        return GetBlock(new GridPos(x, y, z));
    }
    
    public WaterBlock GetWaterBlock(GridPos p) {
        // Creates water lazily: with no block, CreateWater builds both block and water and the
        // block is fetched again; an existing water is returned; a block that allows water fill
        // gets new water at fill 0; any other block yields null.
        if (!InBounds(p)) { return null; }
        Block b = GetBlock(p);
        if (b == null) {
            CreateWater(p, 0f, 0f, false, false);
            return GetBlock(p).water;
        } else {
            if (null != b.water) {
                return b.water;
            } else if (b.allowsWaterFill) {
                CreateWater(p, 0f, 0f, false, false);
                return b.water;
            } else {
                return null;
            }
        }
    }

    public void TryQueueMetadata(GridPos p) {
        // Linear Contains check, so repeated calls for one position queue it once.
        if (!modifiedPositionQueue.Contains(p)) {
            modifiedPositionQueue.Add(p);
        }
    }

    public void DrawMapItemSource(ItemType type, int x, int z) {
        // The source goes on the column's lowest block row; a missing column logs an error and a
        // block there that already holds any entity is left alone.
        TerrainColumn c = GetTerrain(new GridPos(x, 0, z));
        if (c == null) {
            Debug.LogError("Null terrain at " + x + " / " + z);
            return;
        }
        int bY = c.globalMinBlockY;
        GridPos actual = new GridPos(x, bY, z);

        Block b = GetBlock(actual);
        if (b != null) {
            if (b.HasAnyGameEntity()) {
                return;
            } 
        }

		CreateFullyGrownItemSource(type, actual, false);
    }

    public void CreateFullyGrownItemSource(ItemType resourceItem, GridPos actualPosition, bool calcMetadata) {

        // Growable sources get growProgress 1 and SetComplete; the others get their designated
        // slots filled to capacity and are registered through AddItemSource. Capacity comes from
        // ItemSource.GetRandomCapacity in both cases.
        ItemSource s = CreateItemSource(resourceItem, actualPosition, calcMetadata);

        s.InitializeInventory(
            resourceItem, 
            ItemSource.GetRandomCapacity(resourceItem)
        );
        
        if (s.isGrowable) { 
            Growable g = (Growable)s;
            g.growProgress = 1f;
            s.CreateRandomRender();
            g.SetComplete();

        } else {
            s.inventory.FillDesignatedSlotsToCapacity();
            s.CreateRandomRender();
            BuildingManager.Instance.AddItemSource(s);
        }
    }

    public ItemSource CreateItemSource(ItemType type, GridPos createPos, bool calcMetadata) {
        // Uses the current TargetManager.Index as the id for the new source.
        uint idx = TargetManager.Index;
        return CreateItemSource(type, createPos, idx, calcMetadata);
    }
		
    public ItemSource CreateItemSource(ItemType resourceItem, GridPos createPos, uint targetID, bool calcMetadata) {

        // Returns null when InBounds rejects the position.
        if (!InBounds(createPos)) {
            Debug.LogWarning("Out of bounds " + createPos);
            return null;
        }
        
        // Placed at the column's average height clamped into this block's row (see
        // CreateVectorForPos).
        Vector3 v = CreateVectorForPos(createPos, OffsetType.TerrainAverage);
        GameObject p = ItemSource.PrefabForResource(resourceItem);
        
		GameObject g = Instantiate(p, v, Quaternion.identity) as GameObject;
        ItemSource s = g.GetComponent<ItemSource>();
        s.inventory.singleItemType = resourceItem;
        s.item = resourceItem;
        
        g.name = "Item Source " + resourceItem + " " + createPos;

        // Reuses the block at the position or creates one, then marks it as allowing water fill
        // and links the source to it.
        Block b = GetBlock(createPos);
        if (b == null) {
            s.block = CreateEmptyBlock(createPos);
        } else {
            s.block = b;
        }
        s.blockY = s.block.Position.y;
        s.block.allowsWaterFill = true;
        s.block.itemSource = s;
        s.inventory.isOutputOnly = true;
        
        // With calcMetadata the metadata queue is processed at once through UpdateMetadataNear.
        if (calcMetadata) {
            UpdateMetadataNear(s.block);
        }
        // Renamed after the block link is set, using the source's own ToString.
        g.name = s.ToString() + " " + createPos;
        g.transform.SetParent(GameManager.Instance.itemSourceParent, true);

        TargetManager.Add(s, targetID);

        s.block.treeInstanceIndex = -1;

        return s;
    }
		
    public void DrawDebugLines(GridPos p, float offset, Color c) {
        // Draws a box with a 0.5 by 0.5 footprint, from offset + 0.1 to offset + 0.4 above the
        // position, kept for 3 seconds.
        float nearOffset = offset + 0.1f;
        float farOffset = offset + 0.4f;

        Vector3 center = p.WorldVector;

        Vector3 nearTopRight = center + new Vector3(0.25f, nearOffset, 0.25f);
        Vector3 nearBottomRight = center + new Vector3(0.25f, nearOffset, -0.25f);
        Vector3 nearBottomLeft = center + new Vector3(-0.25f, nearOffset, -0.25f);
        Vector3 nearTopLeft = center + new Vector3(-0.25f, nearOffset, 0.25f);

        Vector3 farTopRight = center + new Vector3(0.25f, farOffset, 0.25f);
        Vector3 farBottomRight = center + new Vector3(0.25f, farOffset, -0.25f);
        Vector3 farBottomLeft = center + new Vector3(-0.25f, farOffset, -0.25f);
        Vector3 farTopLeft = center + new Vector3(-0.25f, farOffset, 0.25f);
        
        float time = 3f;

        // Near Plane
        Debug.DrawLine(nearTopRight, nearBottomRight, c, time);
        Debug.DrawLine(nearBottomRight, nearBottomLeft, c, time);
        Debug.DrawLine(nearBottomLeft, nearTopLeft, c, time);
        Debug.DrawLine(nearTopLeft, nearTopRight, c, time);           

        // Far Plane
        Debug.DrawLine(farTopRight, farBottomRight, c, time);
        Debug.DrawLine(farBottomRight, farBottomLeft, c, time);
        Debug.DrawLine(farBottomLeft, farTopLeft, c, time);
        Debug.DrawLine(farTopLeft, farTopRight, c, time); 

        // sides
        Debug.DrawLine(nearTopRight, farTopRight, c, time);
        Debug.DrawLine(nearBottomRight, farBottomRight, c, time);
        Debug.DrawLine(nearBottomLeft, farBottomLeft, c, time);
        Debug.DrawLine(nearTopLeft, farTopLeft, c, time);
    }

    public void MovePathToBlock(AgentPath movedStructure, GridPos nextPos) {
        if (null == movedStructure) {
            Debug.LogError("Null structure in MovePathToBlock:" + nextPos);
            return;
        }
        Debug.Log("MOVE PATH: " + movedStructure.block.Position + " to " + nextPos);

        // Clears the old block's path slot, creates the target block if missing, then updates
        // worldHeight (row times blockHeight) and the transform. No metadata is queued here;
        // TestRespositionTerrainStructure queues both positions after calling this.
        Block oldBlock = movedStructure.block;
        oldBlock.pathStructure = null;

        Block b = GetBlock(nextPos);
        if (b == null) {
            b = CreateEmptyBlock(nextPos);
        }

        b.pathStructure = movedStructure;
        movedStructure.block = b;
        movedStructure.worldHeight = nextPos.y * GridPos.blockHeight;
                        
        movedStructure.gameObject.transform.position = nextPos.WorldVector;
        
        Debug.Log(" new block: " + b);
    }

    public void ProcessMetadataQueue() {
        // Nothing queued means nothing to do.
        if (modifiedPositionQueue.Count == 0) {
            return;
        }
        bool shouldDraw = false;

        // UPDATE MODIFIED BLOCK METADATA
        foreach (GridPos p in modifiedPositionQueue) {         
            Color c = Color.white;
            Block b = GetBlock(p);
            if (b != null) {
                // Queued positions with a block reload local terrain data and water column data
                // first; blocks left empty are destroyed with calcMetadata false, so DestroyBlock
                // does not call UpdateMetadataNear and re-enter this method.
                b.data.LoadLocalTerrainMetadata();

                if (null != b.waterColumn) {
                    b.waterColumn.CalcLocalTerrainData();
                }

                if (b.IsEmpty()) {
                    DestroyBlock(b, false);
                    c = Color.red;
                }
            }

            if (shouldDraw) {
                DrawDebugLines(p, 0f, c);
            }
        }

        // SELECT IMPACTED NEIGHBOR POSITIONS
        List<GridPos> impactedNeighbors = new List<GridPos>();

        // UPDATE NAV DATA FOR TARGET POSITIONS
        foreach (GridPos m in modifiedPositionQueue) {
            // Each queued position adds its surrounding positions not already queued or collected.
            // They join the queue only after the loop above, so they get nav and propagation
            // updates but no terrain reload or empty-block check, and only one ring is added per
            // call.
            foreach (GridPos o in m.SurroundingCubePositions()) {
                if (!modifiedPositionQueue.Contains(o) && !impactedNeighbors.Contains(o)) {
                    impactedNeighbors.Add(o);

                    if (shouldDraw) {
                        DrawDebugLines(o, 0f, Color.blue);
                    }
                }
            }
        }
        modifiedPositionQueue.AddRange(impactedNeighbors);

        // Nav data for every position, neighbours included, is refreshed before neighbour links,
        // water and matching-neighbour passes read the same list.
        foreach (GridPos g in modifiedPositionQueue) {
            NavManager.Instance.UpdateLocalNavDataAtPosition(g);
        }
        LoadNeighborBlocksForPositions(modifiedPositionQueue);

        WaterManager.Instance.OnMetadataChangedForPositions(modifiedPositionQueue);

        // PROPAGATE METADATA
        CalcMatchingNeighborsForPositions(modifiedPositionQueue);
        CalcPathConnectionsForPositions(modifiedPositionQueue);
        UpdateBuildingsAndStructuresForPositions(modifiedPositionQueue);

        // Cleared only after every stage has run over the full expanded list.
        modifiedPositionQueue.Clear();
    }

    public Building CreateBuildingFromCursor(BuildingType type, GridPos createPos, int placeDir) {
        
        // Creates the building with metadata, then adds linked pieces: a mana pipe overlay on the
        // logic layer when AutoLogicOverlay names one, a steam connector for a steam power plant,
        // foot paths around a Base, and rail stops at output points. Power is rescanned when the
        // building has a producer or consumer.
        uint idx = TargetManager.Index;
        Building b = CreateBuilding(type, createPos, placeDir, idx, true);
        b.OnCreatedFromCursor(type);

        StructureType subType = Building.AutoLogicOverlay(type);

        if (subType != StructureType.None) {
            // The linked structure must be a mana overlay; any other overlay layer only logs an
            // error and nothing is linked.
            if (Data.GetStructureDef(subType).overlayLayer != StructureOverlayLayer.Mana) {
                Debug.LogError("linked Structure is not mana pipe overlay");
            } else {
                ManaPipeStructure m = (ManaPipeStructure)Instance.CreateStructure(subType, b.block.Position.LogicPos, 0, true);
                m.LinkBuilding(b);
            }

        }

        if (b.type == BuildingType.SteamPowerPlant) {
            SteamConnector c = (SteamConnector)Instance.CreateStructure(StructureType.SteamConnector, b.block.Position.SteamPos, 0, true);
            c.LinkBuilding(b);

        }

        if (b.type == BuildingType.Base) {
            // Base foot paths go on the foundation's outer ring plus four cells three away along
            // each axis, each only where SupportStateForStructure reports InvalidReason.None.
            List<GridPos> pLocs = Building.FoundationOuterPositions(b.type, createPos, placeDir, true);
            pLocs.Add(createPos.Offset(new GridPos(0, 0, 3)));
            pLocs.Add(createPos.Offset(new GridPos(0, 0, -3)));
            pLocs.Add(createPos.Offset(new GridPos(3, 0, 0)));
            pLocs.Add(createPos.Offset(new GridPos(-3, 0, 0)));

            foreach (GridPos pLoc in pLocs) {
                InvalidReason reason = SupportStateForStructure(StructureType.FootPath, pLoc, 0);
                if (reason == InvalidReason.None) {
                    CreateStructure(StructureType.FootPath, pLoc, 0, true);
                }
            }
        }

        if (null != b.powerConsumer || null != b.powerProducer) {
            Instance.ScanAllConduits();
        }

        // CONNECT OUTPUT ACCESS POINTS WITH RAIL STOPS
        foreach (AccessPoint point in b.accessPoints) {
            // A rail stop is added only for output access points whose node is a rail path without
            // an overlay yet, facing the access point's world direction.
            if (point.accessType == AccessType.Out 
            && null != point.accessNode 
            && point.accessNode.navPathType == NavPathType.Rail
            && null == point.accessNode.GetOverlayStructure()) {
                
                RailStop rs = (RailStop)CreateStructure(StructureType.RailStop, point.accessNode.position, point.worldFacingDir, true);
                rs.ConfigureAccess(AccessType.Out);
            }
        }

        GameManager.Instance.OnPlayerCreatedBuilding(b);

        // IF CARRYING NO MORE BUILD MATERIAL, GET RID OF PREVIEW MESH
        CustomCursor.Instance.TestBuildCursorCancel();
        return b;
    }

    public void TrySmoothEdge(GridPos pos, int dirInt, float h) {
        // Directions 0 to 3 reshape a side, 4 to 7 the corner dirInt - 4; nothing changes when the
        // column is missing or CanAutoFlatten rejects the height.
        TerrainColumn t = GetTerrain(pos);
        if (t != null) {
            float edgeHeight = t.GlobalEdgeHeight(dirInt);
            if (TerrainColumn.CanAutoFlatten(h, edgeHeight)) {

                if (dirInt < 4) {
                    t.SetHeightForCornersOnSide(dirInt, h, true);
                } else {
                    t.SetCorner(dirInt - 4, h, true);
                }

            }
        }
    }

    public void ConvertToFull(Block b) {
        if (b == null) { return; }
        Debug.Log("Convert to full not implemented");
    }

    public static Vector3 CreateVectorForPos(GridPos p, OffsetType offsetType) {
        // Logic and steam layer positions ignore offsetType and use WorldVector as is.
        if (p.y == GridPos.logicLayer || p.y == GridPos.steamLayer) {
            return p.WorldVector;
        }
        // BlockMax places at the bottom of the row above, BlockHalf at the row bottom plus
        // Ground.CornerMid.
        if (offsetType == OffsetType.BlockMax) {
            return p.Up.WorldVector;
        }
        if (offsetType == OffsetType.BlockHalf) {
            return new Vector3(p.x, p.y * GridPos.blockHeight + Ground.CornerMid, p.z);
        }
        // TerrainAverage clamps the column's average height into this row: for row 2 it lies
        // between 2 and 3 times blockHeight, so an average below the row lands on its bottom. With
        // no column the height is 1.
        if (offsetType == OffsetType.TerrainAverage) {
            TerrainColumn c = Instance.GetTerrain(p);
            if (c == null) {
                return new Vector3(p.x, 1f, p.z);
            }
            float h = Mathf.Clamp(c.globalAvg, p.y * GridPos.blockHeight, (p.y + 1) * GridPos.blockHeight);
            return new Vector3(p.x, h, p.z);
        }
        return p.WorldVector;
    }

    public Building CreateBuilding(BuildingType buildingType, GridPos createPos, int placeDir, uint targetID, bool calcMetadata) {
        // Returns null when InBounds rejects the position or no prefab exists for the type.
        if (!InBounds(createPos)) {
            Debug.LogWarning("Out of bounds " + createPos);
            return null;
        }
        GameObject p = Building.PrefabForBuilding(buildingType);
        if (null == p) {
            Debug.LogError("Null building prefab on " + buildingType);
            return null;
        }
        // OffsetType.None falls through to WorldVector, so the building stands on its row without
        // terrain adjustment.
        Vector3 v = CreateVectorForPos(createPos, OffsetType.None);
        
		GameObject g = Instantiate(p, v, GridData.RotationForDir(placeDir)) as GameObject;
        g.layer = Data.BuildingLayer;
        
        Building b = g.GetComponent<Building>();
        b.type = buildingType;
        g.name = b.type.ToString() + " " + targetID;

        // Only the origin block gets building set; every foundation position, below, gets
        // obstructingBuilding.
        Block block = GetBlock(createPos);
        if (block == null) {
            b.block = CreateEmptyBlock(createPos);
        } else {
            b.block = block;
        }
        b.block.allowsWaterFill = true;
        b.block.building = b;
						
        b.facingDir = placeDir;
        b.debugBlockData = b.block.data;
        BuildingManager.Instance.AddBuilding(b);        
        b.CalculateItemTargets();

        // Power producers get a PowerProducer; types that IsMechanicalProducer accepts get a
        // PowerConsumer.
        if (Building.IsPowerProducer(b.type)) {
            b.powerProducer = new PowerProducer();
        }

        if (Building.IsMechanicalProducer(b.type)) {
            b.powerConsumer = new PowerConsumer();
        }

        TargetManager.Add(b, targetID);
        
        // Foundation cells are created when missing, lose layer-1 terrain detail and get the sand
        // texture; a null list marks no cells.
        List<GridPos> posList = Building.FoundationPositions(b.type, createPos, placeDir);
        if (posList != null) {
        	for (int i = 0; i < posList.Count; i++) {
        		GridPos pos = posList[i];
        		Block pBlock = GetBlock(pos);
        		if (pBlock == null) {
        			pBlock = CreateEmptyBlock(pos);
        		} 
                pBlock.obstructingBuilding = b;
                TerrainManager.ClearDetailFromLayer(1, pos);
                TerrainManager.SetTerrainTexture(TerrainTextureType.Sand, pos);
        	}
        }
		
        // With calcMetadata every foundation position is queued and the queue is processed before
        // returning.
        if (calcMetadata) {
            List<GridPos> affectedPositions = Building.FoundationPositions(b.type, createPos, placeDir);
            foreach (GridPos pos in affectedPositions) {
                modifiedPositionQueue.Add(pos);
            }
            ProcessMetadataQueue();
        }

        return b;
    }

    public void CreateStructureFromCursor(StructureType structureType, GridPos createPos, int placeDir, bool calcMetadata ) {
        // LayerResultForPotentialStructure decides what happens to an existing block: Block logs
        // an error, Ignore does nothing, Update re-faces the existing path, Replace removes
        // occupants before creating, Append reuses an existing MultiPath and charges nothing.
        // Every other result creates and charges.
        CustomCursor.IsCreatingStructure = true;
        // With no block at createPos the result stays DefaultValid, so Update, Replace and Append,
        // which dereference b, are only reached when a block exists.
        StructureLayerResult result = StructureLayerResult.DefaultValid;

        Block b = Instance.GetBlock(createPos);
        if (b != null) {
            result = b.LayerResultForPotentialStructure(structureType);
        }
        
        // Direction-agnostic types always get facing 0.
        if (Structure.IsDirectionAgnostic(structureType)) {
            placeDir = 0;
        }

        if (result == StructureLayerResult.Block) {
            Debug.LogError("Got 'blocked' layer result in CreateStructure? Cursor should have been invalid");
            return;
        }

        if (result == StructureLayerResult.Ignore) {
            return;
        }

        if (result == StructureLayerResult.Update) {
            // Update keeps the path structure and only changes its facing, then refreshes metadata
            // and gives any agent standing there the structure's default move direction.
            b.pathStructure.facingDir = placeDir;
            UpdateMetadataNear(b);
            NavData nav = NavManager.Instance.GetData(createPos);

            if (null != nav && nav.occupyingAgent != null) {
                nav.occupyingAgent.moveDir = b.pathStructure.DefaultMoveDir();
            }
            
            return;
        }

        if (result == StructureLayerResult.Replace) {
            // Replace clears the slot the new type uses: overlay slot for overlays, path slot for
            // paths, both path and structure slots for everything else.
            if (Structure.IsOverlay(structureType)) {
                if (null != b.overlayStructure) {
                	b.overlayStructure.RemoveAndRefund(false);
                }
            } else if (Structure.IsPath(structureType)) {
				if (null != b.pathStructure) {
					b.pathStructure.RemoveAndRefund(false);
				}
			} else {
                // structures are both
                if (null != b.pathStructure) {
					b.pathStructure.RemoveAndRefund(false);
				}

				if (null != b.structure) {
					b.structure.RemoveAndRefund(false);
				}
            }
        }

        Structure p;
        if (result == StructureLayerResult.Append) {
            p = b.pathStructure;
            // Appending requires a MultiPath in the path slot; anything else logs an error and
            // returns.
            if (null == p || !(p is MultiPath)) {
                Debug.LogError("Incorrect append attempt");
                return;
            }
        } else {
            p = CreateStructure(structureType, createPos, placeDir, true);
            // Charged from shared storage or from the player's inventory depending on
            // useSharedStorageInventory; the inventory panel is then marked stale.
            if (GameManager.useSharedStorageInventory) {
                GameManager.Instance.SubtractFromShared(Crafting.GetStructureCost(structureType));
            } else {
                GameManager.PlayerInventory.Subtract(Crafting.GetStructureCost(structureType));
            }
            Menu.Instance.inventoryPanel.isStale = true;
        }
        
        p.OnCreatedFromCursor(structureType);

        // With calcMetadata, one-way modifiers propagate and any power component triggers a full
        // conduit rescan.
        if (calcMetadata) {
            if (p.type == StructureType.OneWay) {
                ((OneWayModifier)p).Propagate();
            }

            if (null != p.powerConduit || null != p.powerConsumer || null != p.powerProducer) {
                Instance.ScanAllConduits();
            }
        }

        if (p.type == StructureType.Rail) {
            // Rails placed while the cursor's pathDir is -1 are checked for an automatic rail
            // stop.
            if (CustomCursor.Instance.pathDir == -1) {
                RailStop.EvaluateAutoRailStop(createPos);
            }
        }

        CustomCursor.Instance.forceTargetRefresh = true;
        CustomCursor.IsCreatingStructure = false;

        GameManager.Instance.tutorialManager.OnCreatedPath(p.type);

        GameManager.Instance.isSaveFileStale = true;
    }

    /// <summary>
    /// Walks the cursor's preview path and links each cell to the next and the previous one with
    /// pipe directions. Only cells that do not hold such a path or pipe yet get a new structure and
    /// are charged, from shared storage regardless of the inventory mode.
    /// </summary>
    public void CreatePipesFromCursor(StructureType structureType, GridPos start, GridPos end) {

        // A start equal to the end builds nothing.
        if (start.Matches(end)) { return; }

        // Path-category types live in a block's pathStructure, all others in structure; isPath
        // chooses which slot is checked and read below.
        bool isPath = Data.GetStructureDef(structureType).category == StructureCategory.Path;
        List<GridPos> positions = CustomCursor.Instance.cursorPreview.previewPath;
        Structure s = null;
        for (int i = 0; i < positions.Count; i++) {
     
			GridPos pos = positions[i];
			bool isStart = i == 0;
            bool isEnd = i == positions.Count - 1;
            Block b = GetBlock(pos);
            // Only cells whose slot is empty get a new structure and a charge; CreateStructure
            // runs with calcMetadata false because the whole path is processed once after the
            // loop.
            if (b == null || (isPath ? null == b.pathStructure : null == b.structure)) {
                CreateStructure(structureType, pos, 0, false);
                GameManager.Instance.SubtractFromShared(Crafting.GetStructureCost(structureType));
            }

            // A null block here means CreateStructure just made one, so it is fetched again.
            if (b == null) {
                b = GetBlock(pos);
            }
            
            if (isPath) {
                s = b.pathStructure;
            } else {
                s = b.structure;
            }
            
            if (!isEnd) {
                GridPos nextPos = positions[i + 1];
                // Each cell gets a direction toward the next cell and one toward the previous; a
                // DirTo result of -1 adds none.
                int dirInt = pos.DirTo(nextPos);
                if (dirInt != -1) {
                    s.AddPipeDir(dirInt, true);
                }
            }

            if (!isStart) {
                GridPos prevPos = positions[i - 1];
                int dirInt = pos.DirTo(prevPos);
                if (dirInt != -1) {
                    s.AddPipeDir(dirInt, false);
                }
            }
			TryQueueMetadata(pos);
		}

		// Every cell queued in the loop is processed in this single pass.
		ProcessMetadataQueue();

        // s holds the structure at the last cell, and its connected pipes are rescanned.
        if (null != s && s is ManaPipe) {
            Instance.ScanAllPipesInList(((ManaPipe)s).AllConnectedPipes());
        }

        // CONNECT TO BUILDINGS / CONDUITS IF NECESSARY
        if (structureType == StructureType.SteamPipe) {
            Building b1 = HighestBuilding(start);
            if (null != b1 && b1.CanLinkToSteam()) {
                CreateStructureFromCursor(StructureType.SteamConnector, start, 0, false);
            }
            
            Building b2 = HighestBuilding(end);
            if (null != b2 && b2.CanLinkToSteam()) {
                CreateStructureFromCursor(StructureType.SteamConnector, end, 0, false);
            }
    		Instance.ScanAllConduits();
        }

        GameManager.Instance.isSaveFileStale = true;
    }

    public Structure CreateStructure(StructureType structureType, GridPos createPos, int placeDir, bool calcMetadata) {
        // The dictionary indexer throws for a type with no definition; the null check below only
        // covers a definition whose prefab is null.
        GameObject seg = Data.Instance.scriptableStructureDefs[structureType].prefab;

        if (null == seg) {
            Debug.LogWarning("null structure for " + structureType);
            return null;
        }
        
        GameObject go = Instantiate(seg, createPos.WorldVector, GridData.RotationForDir(placeDir)) as GameObject;
        go.layer = Data.BuildingLayer;
        Structure s = go.GetComponent<Structure>();
        s.type = structureType;

        Block b = GetBlock(createPos);
        if (b == null) {
            s.block = CreateEmptyBlock(createPos);
        } else {
            s.block = b;
        }

        // Overlays fill the overlay slot, path types the path slot (cast to AgentPath), and
        // everything else the structure slot.
        if (Structure.IsOverlay(s.type)) {
            s.block.overlayStructure = s;
        } else if (Structure.IsPath(s.type)) {
            s.block.pathStructure = (AgentPath)s;
        } else {
            s.block.structure = s;
        }

        // Facing and worldHeight are set before Initialize runs.
        s.facingDir = placeDir;
        s.worldHeight = createPos.y * GridPos.blockHeight;
        s.Initialize();

        // Registration is skipped when no BuildingManager exists.
        if (null != BuildingManager.Instance) {
            BuildingManager.Instance.AddStructure(s);
        }       
        
        go.name = s.type + " " + createPos.ToString();
        go.transform.SetParent(GameManager.Instance.structureParent, true);

        if (Structure.IsPowerProducer(s.type)) {
            s.powerProducer = new PowerProducer();
        }

        // Only a positive PowerConsumed value creates a consumer, requesting exactly that amount.
        int powConsume = Structure.PowerConsumed(s.type);
        if (powConsume > 0) {
            s.powerConsumer = new PowerConsumer();
            s.powerConsumer.inputRequested = powConsume;
        }

        if (calcMetadata) {
            UpdateMetadataNear(s.block);
        }

        // Structures on terrain clear layer-1 detail and paint sand, as building foundations do.
        if (s.block.data.isOnTerrain) {
            TerrainManager.ClearDetailFromLayer(1, createPos);
            TerrainManager.SetTerrainTexture(TerrainTextureType.Sand, createPos);
        }

        return s;
    }

    public void TestForItemSource(ItemType sourceType, int x, int z, float noiseThresholdAdjustment) {

        ResourceGenData ogd;
        // Requires InitializeDefaultItemGenData to have run for this type; otherwise it logs an
        // error and places nothing.
        if (!randomItemOffsets.TryGetValue(sourceType, out ogd)) {
            Debug.LogError("Missing noise offset for " + sourceType);
            return;
        }

        float scale = ogd.scale;
        // An unset scale of 0 is treated as 1, so sampling uses raw offset coordinates instead of
        // dividing by zero.
        if (scale == 0f) { scale = 1f; }

        // Perlin noise at ((x + offsetX) / scale, (z + offsetZ) / scale) must exceed threshold
        // plus adjustment: with threshold 0.7 an adjustment of -0.04 places at noise above 0.66,
        // and +0.5 only above 1.2.
        float n = Noise((x + ogd.offsetX)/scale, (z + ogd.offsetZ)/scale);       
        if (n > (ogd.threshold + noiseThresholdAdjustment)) {
            DrawMapItemSource(sourceType, x, z);
        }
    }

    private void DrawBlocks() {
        // Order matters: heightmaps load first, SelectBaseOrigin reads the resulting columns, the
        // optional base flattening edits them, the modification is applied, and resource noise
        // data is prepared last.
        TerrainManager.Instance.LoadAllHeightmapData();

        SelectBaseOrigin();

        if (generateMapWithBaseRegion) {
            PostProcessBaseRegion();
        }
        TerrainManager.ApplyTerrainModification();
        InitializeDefaultItemGenData();

        GameManager.Instance.isMapDisplayed = true;
    }

    public void InitializeDefaultItemGenData() {
        // Offsets are drawn in this fixed order, two values per call, so reordering the lines
        // changes which offset each type receives for a given seed. All gem colours share
        // gemThreshold and gemScale but each gets its own offset.
        randomItemOffsets[ItemType.Grain] = new ResourceGenData(ItemType.Grain, RandomNoiseOffset(), grainThreshold, grainScale);
        randomItemOffsets[ItemType.Herb] = new ResourceGenData(ItemType.Herb, RandomNoiseOffset(), herbThreshold, herbScale);
        randomItemOffsets[ItemType.Wood] = new ResourceGenData(ItemType.Wood, RandomNoiseOffset(), treeThreshold, treeScale);

        randomItemOffsets[ItemType.Stone] = new ResourceGenData(ItemType.Stone, RandomNoiseOffset(), rockThreshold, rockScale);
        randomItemOffsets[ItemType.Coal] = new ResourceGenData(ItemType.Coal, RandomNoiseOffset(), coalThreshold, coalScale);
        randomItemOffsets[ItemType.IronOre] = new ResourceGenData(ItemType.IronOre, RandomNoiseOffset(), ironThreshold, ironScale);

        randomItemOffsets[ItemType.Mana] = new ResourceGenData(ItemType.Mana, RandomNoiseOffset(), manaThreshold, manaScale);

        randomItemOffsets[ItemType.GemRed] = new ResourceGenData(ItemType.GemRed, RandomNoiseOffset(), gemThreshold, gemScale);
        randomItemOffsets[ItemType.GemOrange] = new ResourceGenData(ItemType.GemOrange, RandomNoiseOffset(), gemThreshold, gemScale);
        randomItemOffsets[ItemType.GemYellow] = new ResourceGenData(ItemType.GemYellow, RandomNoiseOffset(), gemThreshold, gemScale);
        randomItemOffsets[ItemType.GemGreen] = new ResourceGenData(ItemType.GemGreen, RandomNoiseOffset(), gemThreshold, gemScale);
        randomItemOffsets[ItemType.GemAqua] = new ResourceGenData(ItemType.GemAqua, RandomNoiseOffset(), gemThreshold, gemScale);
        randomItemOffsets[ItemType.GemBlue] = new ResourceGenData(ItemType.GemBlue, RandomNoiseOffset(), gemThreshold, gemScale);
        randomItemOffsets[ItemType.GemPurple] = new ResourceGenData(ItemType.GemPurple, RandomNoiseOffset(), gemThreshold, gemScale);
        randomItemOffsets[ItemType.GemPink] = new ResourceGenData(ItemType.GemPink, RandomNoiseOffset(), gemThreshold, gemScale);
    }

    public void AddTerrainEntities() {
        foreach (KeyValuePair<Coord, TerrainContainer> entry in TerrainManager.Instance.terrainDictionary) {
            // Visits every column of every chunk, bounds inclusive; needs baseOrigin and the
            // resource data from DrawBlocks.
            for (int x = entry.Value.minGridPosCoord.x; x <= entry.Value.maxGridPosCoord.x; x++) {
                for (int z = entry.Value.minGridPosCoord.z; z <= entry.Value.maxGridPosCoord.z; z++) {
                    DrawEntityForColumn(x, z);
                }
            }
        }
    }

    public void AddTerrainWater() {
        foreach (KeyValuePair<Coord, TerrainContainer> entry in TerrainManager.Instance.terrainDictionary) {
            entry.Value.LoadWaterBlocks();
        }
    }

    public TerrainColumn TryFindStartingPosition() {
        // The origin is used directly when it qualifies or when no base region is wanted, and then
        // may be null.
        if (IsGoodStartingPosition(GridPos.Zero) || !generateMapWithBaseRegion) {
            return GetTerrain(GridPos.Zero);
        }

        // Searches square rings of radius 1 to 19 and returns the first qualifying column, or
        // null. On ring 1, x = -1 tests z -1 to 1, x = 0 tests (0, 1) and (0, -1), x = 1 tests z
        // -1 to 1 again.
        for (int i = 1; i < 20; i++) {
            for (int x = -i; x <= i; x++) {
                if (x == -i || x == i) {
                    for (int z = -i; z <= i; z++) {
                        GridPos testPos = new GridPos(x, 0, z);
                        if (IsGoodStartingPosition(testPos)) {
                            return GetTerrain(testPos);
                        } 
                    }
                }
                GridPos testPos1 = new GridPos(x, 0, i);
                if (IsGoodStartingPosition(testPos1)) {
                    return GetTerrain(testPos1);
                } 

                GridPos testPos2 = new GridPos(x, 0, -i);
                if (IsGoodStartingPosition(testPos2)) {
                    return GetTerrain(testPos2);
                } 
            }
        }
        return null;
    }

    public bool IsGoodStartingPosition(GridPos testPos) {
        // Qualifies only when the column is flat, its height is not negative and all eight
        // neighbours exist and are flat at exactly that height.
        TerrainColumn t = GetTerrain(testPos);
        if (t != null) {
            float h = t.globalMin;
            if (h < 0) { return false; }
            if (t.globalMin != t.globalMax) { return false; }

            for (int i = 0; i < 8; i++) {
                TerrainColumn adj = GetTerrain(testPos.Offset(i));
                if (adj == null || adj.globalMin != h || adj.globalMax != h) { return false; }
            } 

            return true;
        }
        return false;
    }

    private void SelectBaseOrigin() {
        TerrainColumn startPosition = TryFindStartingPosition();
        if (null != startPosition) {
            // The origin row is the chosen column's lowest block row.
            baseOrigin = new GridPos(startPosition.position.x, startPosition.globalMinBlockY, startPosition.position.z);
            Debug.DrawLine(new Vector3(0f, 10f, 0f), baseOrigin.WorldVector, Color.blue, 5f);
        } else {
            Debug.Log("Selecting terrain with terrain columns " + terrainColumns.Count);
            // Fallback when no qualifying column was found: the column at the origin.
            TerrainColumn t = Instance.GetTerrain(GridPos.Zero);
            baseOrigin = new GridPos(0, t.globalMinBlockY, 0);
        }
    }

    public void PostProcessHeightmap() {

    }
    
    public void PostProcessBaseRegion() {

        TerrainColumn baseTerrain = GetTerrain(baseOrigin);
        if (null == baseTerrain) {
            Debug.LogError("NO TERRAIN AT BASE ORIGIN " + baseOrigin);
            return;
        }
        // Flattens to the base column's highest point, raised to 0 when negative.
        float baseHeight = baseTerrain.globalMax;
        if (baseHeight < 0) { 
            baseHeight = 0;
        }
        // A diamond with |x| + |z| ≤ 7 clipped to the 11 by 11 square: (4, 3) is flattened, (5, 3)
        // is skipped.
        int s = 5;
        int r = 7;

        for (int x = -s; x <= s; x++) {
            for (int z = -s; z <= s; z++) {
                if (Mathf.Abs(x) + Mathf.Abs(z) > r) { continue; }
                GridPos modPos = new GridPos(baseOrigin.x + x, 0, baseOrigin.z + z);
                TerrainColumn t = GetTerrain(modPos);

                // Each column is flattened, then the touching sides and corners of its neighbours
                // are set to the same height so shared edges match.
                t.SetCornersToGlobalHeight(baseHeight, false);
                t.ApplyHeightsToMesh(true);

                SetAllEdgesAndCornersTouchingPosToHeight(modPos, baseHeight);
            }
        }
    }

    private Vector2 RandomNoiseOffset() {
        // Two integers from [rngMin, rngMax) as x and y.
        return new Vector2(
            terrainOffsetGenerator.Next(Data.rngMin, Data.rngMax), 
            terrainOffsetGenerator.Next(Data.rngMin, Data.rngMax)
        );
    }

    public void DrawEntityForColumn(int x, int z) {
        // Distance is measured on x and z between the base origin's world position and the column.
        Vector2 basePosVector = new Vector2(baseOrigin.WorldVector.x, baseOrigin.WorldVector.z);
        float dist = Vector2.Distance(basePosVector, new Vector2(x, z));

        // With a base region, no sources are placed within 6 of it.
        if (generateMapWithBaseRegion && dist < 6f) { return; }

        TerrainColumn t = GetTerrain(new GridPos(x, 0, z));
        float height = t.entityHeight;
        
        // cD is the height spread inside the column; more than 1 skips the column entirely, and
        // wood, grain and herb need less than 1.
        float cD = t.globalMax - t.globalMin;
        if (cD > 1f) { return; }

        // ANY HEIGHT
            TestForItemSource(ItemType.Stone, x, z, 0f);
        // END ANY HEIGHT

        if (height > seaLevel) {

            // HIGH ENOUGH FOR MINERALS
                float pct = 0f;
                // pct = InverseLerp(30, 20, dist): 0 beyond 30, 0.5 at 25, 1 within 20. The Lerp
                // returns the same value, which raises the iron and coal thresholds near the base;
                // without a base region it stays 0.
                if (generateMapWithBaseRegion) {
                    pct = Mathf.InverseLerp(30f, 20f, dist);
                }

                float targetPct = Mathf.Lerp(0f, 1f, pct);
                TestForItemSource(ItemType.IronOre, x, z, targetPct);

                float targetPct2 = Mathf.Lerp(0f, 1f, pct);
                TestForItemSource(ItemType.Coal, x, z, targetPct2);
            // END HIGH ENOUGH FOR MINERALS
        }

        if (height > seaLevel) {
            
            // HIGH ENOUGH FOR GEMS
                bool baseCondition = !generateMapWithBaseRegion ? true : (dist > 25f);
                if (baseCondition) {
                    TestForItemSource(ItemType.GemRed, x, z, 0f);
                    TestForItemSource(ItemType.GemYellow, x, z, 0f);
                    TestForItemSource(ItemType.GemAqua, x, z, 0f);
                    TestForItemSource(ItemType.GemPurple, x, z, 0f);
                }
            // END GEMS
        }

        if (height > seaLevel) {
            if (cD < 1f) {
                TestForItemSource(ItemType.Wood, x, z, 0f);
            }

            // GRAIN AND HERB requires flat ground
            if (cD < 1) {
                // Grain threshold shift: -0.04 without a base region; +0.04 within 10; from 10 to
                // 35, Lerp(-0.12, 0, InverseLerp(20, 35, dist)), so -0.12 up to 20 and -0.06 at
                // 27.5; 0 beyond.
                float b = 0f;
                if (!generateMapWithBaseRegion) {
                    b -= 0.04f;
                } else if (dist < 10f) {
                    b += 0.04f;
                } else if (dist < 35f) {
                    float pct = Mathf.InverseLerp(20f, 35f, dist);
                    b += Mathf.Lerp(-0.12f, 0f, pct);
                } else {
                    b += 0f;
                }
                
                TestForItemSource(ItemType.Grain, x, z, b);

                TestForItemSource(ItemType.Herb, x, z, 0f);
            }
            
            // Mana only beyond 30 from the base, or anywhere without a base region.
            if (dist > 30f || !generateMapWithBaseRegion) {
                TestForItemSource(ItemType.Mana, x, z, 0f);
            }
        // END BOTH GRAIN and HERB
        }    
    }
	
	public float WorldVertex(float x, float z, float dX, float dZ) {
		// Height at the point offset by (dX, dZ).
		return BasicTerrainHeight(x + dX, z + dZ);
	}
		
	public static float Noise(float x, float z) {
		// Unity Perlin noise, roughly 0 to 1, and the same output for the same input.
		return Mathf.PerlinNoise(x, z);
	}

	private float BasicTerrainHeight(float x, float z) {
		// Samples the current function stack; it throws when terrainGenStack is null.
		float n = terrainGenStack.Process(x, z, 0f);

		// With flattenOrigin, heights above sea level scale linearly with |x| + |z| inside 60: at
		// (15, 15), dSum 30 halves the height.
		if (flattenOrigin && n > seaLevel) {
			float dSum = Mathf.Abs(x) + Mathf.Abs(z);
			if (dSum < 60f) {
				n *= (dSum/60);
			}
		}

		// Quantize the height into steps (2 steps equals .5)
		float steps = 2;
		// Rounds to the nearest 0.5: 0.7 gives Round(1.4) / 2 = 0.5, 0.8 gives Round(1.6) / 2 = 1.
		n = Mathf.Round(n * steps);
		n /= steps;

		return n;
	}
		
	private float HeightRough(float x, float z) {
		
		float scale = 58f;

		float rough = Noise(x / scale, z / scale);
		rough = (rough - 0.5f) * 2f;
		float direction = rough < 0f ? -1f : 1f;
		float pow = Mathf.Pow(rough, 2) * direction;
		float average = (pow + rough) * 0.5f;
		average = average * 0.15f + 0.05f;

		// Adjust the middle to create a plateau
		float lowPct = 0.07f;
		float lowEqualityPct = 0.5f;
		float highPct = 0.1f;

		if (average >= 0f && average <= lowPct) {
			average *= lowEqualityPct;
		} else if (average <= highPct) {
			float restHeight = lowPct * lowEqualityPct;
			average -= restHeight;
		} else {
			float bottomPct = highPct - (lowPct * lowEqualityPct);
			float rest = average - highPct;
			rest *= 4f;
			average = bottomPct + rest;
		}

		return average;
	}

	private float HeightFine(float x, float z) {
		Vector2 offset = Vector2.zero;	
		float scale = 25f;
		float fine = Noise((x + offset.x) / scale, (z + offset.y) / scale);
		float checker = 0.58f;
		float lowChecker = 0.25f;
		float fAmt = 0f;
		if (fine >= checker) {
			fAmt = Mathf.InverseLerp(checker, 1f, fine) * 0.4f;
		} else if (fine <= lowChecker) {
			float pct = lowChecker - fine;
			fAmt = pct * -0.4f;
		}
		return fAmt;
	}

	private float HeightLakes(float x, float z) {
		Vector2 offset = Vector2.zero;	
		float scale = lakeScale;
		float lakes = Noise((x + offset.x) / scale, (z + offset.y) / scale);
        if (lakes > lakeThreshold) {
            return lakeThreshold - lakes;
        } 
		return 0f;
	}

	private float MajorLandscape(float x, float z) {
	    float majorScale = 130;
	    return Noise(x / majorScale, z / majorScale);
	}

	private float HeightForPlateau(float x, float z) {
		float cScale = 60;
		float c = Noise(x / cScale, z / cScale);
        Vector2 cointopper = new Vector2(0.5f, 0.55f);
        float cPct = Mathf.InverseLerp(cointopper.x, cointopper.y, c);
        if (cPct <= 0f) { return 0f; }

		// Create fewer, sharper plateaus
		float pScale = 25;
		float pNoise = Noise(x / pScale, z / pScale);
        Vector2 plateauPct = new Vector2(0.5f, 0.525f);
        float pPct = Mathf.InverseLerp(plateauPct.x, plateauPct.y, pNoise);
        if (pPct <= 0f) { return 0f; }

        float roughScale = 15;
        float rough = Noise(x / roughScale, z / roughScale);

        float roughness = 0.05f + rough / 10f; // 0.05 to .15

		float pV = roughness * pPct * cPct;

		return pV;
    }

	private float HeightFineRoughness(float x, float z) {
		float scale1 = 35;
		float ns1 = Noise(x / scale1, z / scale1);
        return Mathf.SmoothStep(0f, 1f, Mathf.InverseLerp(0.45f, 0.55f, ns1));
	}

	private float HeightRiverChannel(float x, float z, float h) {

        if (h > 0.75f) {
            return h;
        }

		// Create new channel where input height is low
		Vector2 old = new Vector2(x, z);
		float channelScale = 70;
		float channelNoise = Noise(old.x / channelScale, old.y / channelScale);
        Vector2 channelPct = new Vector2(0.5f, 0.55f);
        float channelPct2 = Mathf.InverseLerp(channelPct.x, channelPct.y, channelNoise);
        if (channelPct2 <= 0f) { return h; }

		float channelCurveScale = 65;
		float widthAdjustment2 = Noise(old.x / channelCurveScale, old.y / channelCurveScale);
        float crestValue = 1 - Mathf.Abs((widthAdjustment2 - 0.5f) * 2);
        Vector2 crestThreshold = new Vector2(0.87f, 0.94f);
        float crestPct = Mathf.InverseLerp(crestThreshold.x, crestThreshold.y, crestValue);
        if (crestPct <= 0f) { return h; }

        float channelLevel = 0.4f;
        float width = Mathf.Lerp(h, channelLevel, crestPct);
        if (channelPct2 < 1f) {
            width = Mathf.Lerp(h, width, channelPct2);
        } 

		return width;
	}
// Final position updates
	public void CalculateAllMetadataAndMeshes() {
		// All block neighbour links load before water neighbours and the nav scan, and path
		// connections are computed only after both.
		for (int i = 0; i < blockList.Count; i++) {
			Block b = blockList[i];
			b.data.LoadNeighborBlocks();
        }

        WaterManager.Instance.LoadAllNeighbors();
        NavManager.Instance.ScanAll();

		for (int i = 0; i < blockList.Count; i++) {
            Block b = blockList[i];

			b.CalcPathConnectionsAndDisplay();
		}
	}

    public void ScanAllChutes() {
        // Gathers each chute's nav node, skipping and logging chutes without one, then
        // recalculates them as a group.
        List<Structure> chutes = BuildingManager.Instance.structures.GetList(StructureType.Chute);
        if (null == chutes) { return; }

        List<NavData> chuteNavs = new List<NavData>();
        
        foreach (Chute s in chutes) {
            NavData myData = s.ThisNode;
            if (null == myData) {
                Debug.LogError("Got null node when loading chute at: " + s.block.Position);
                continue;
            }
            chuteNavs.Add(s.ThisNode);
        }
        Debug.Log("Scan all chutes:" + chutes.Count);
        Chute.RecalcChutesInList(chuteNavs);
    }

    public void ScanAllManaPipes() {
        // Every ManaPipe structure is cast and handed to ScanAllPipesInList; no list means nothing
        // to scan.
        List<Structure> pipes = BuildingManager.Instance.structures.GetList(StructureType.ManaPipe);
        if (null == pipes) { return; }
        List<ManaPipe> castPipes = new List<ManaPipe>();
        foreach (Structure p in pipes) {
            castPipes.Add((ManaPipe)p);
        }
        
		ScanAllPipesInList(castPipes);
    }

    public void ScanAllPipesInList(List<ManaPipe> pipes) {
        
        // Three separate passes: every pipe is reset before any tracing, tracing starts only from
        // pipes with a producer, and sorting and materials are finalized only after every trace.
        foreach (ManaPipe p in pipes) {
            p.ResetPathData();
            p.numNavigableOutlets = p.CalcNumNavigableOutlets();
        }
        ManaPipe.debugHeight = 0f;

        foreach (ManaPipe p in pipes) {
            if (null != p.GetProducer()) {
                p.TraceShortestPathToDiffuser();
            }
        }

        foreach (ManaPipe p in pipes) {
            p.FinalizeSortedPaths();
            p.FinalizePathMaterials();
        }

    }

    public void ScanAllConduits() {
        // Every registered structure is checked and only those carrying a conduit are rescanned.
        List<Structure> conduits = BuildingManager.Instance.structures.GetAllItems();        
        if (null == conduits) { return; }
        
        List<PowerConduit> castConduits = new List<PowerConduit>();
        foreach (Structure c in conduits) {
            if (null != c.powerConduit) {
                castConduits.Add(c.powerConduit);
            }
        }
        
		ScanConduitsInList(castConduits);
    }

    /// <summary>
    /// Every parent network is dissolved before any flood, so no conduit is skipped and no
    /// consumer stays counted in a stale network.
    /// </summary>
    public void ScanConduitsInList(List<PowerConduit> conduits) {

        // Each existing network is removed from the global list and detached from its components
        // before any new network is built.
        foreach (PowerConduit c in conduits) {
            if (null != c.parentPowerNetwork) {
                GameManager.Instance.powerNetworks.Remove(c.parentPowerNetwork);
                c.parentPowerNetwork.RemoveFromChildPowerComponents();
            }
        }

        // Conduits already absorbed into a network by an earlier flood return at once, so each
        // connected group forms one network.
        foreach (PowerConduit c in conduits) {
            ConnectToPowerNetwork(c, null);
        }

        GameManager.Instance.FinalizePowerNetworks();
    }

    public void ConnectToPowerNetwork(PowerConduit conduit, PowerNetwork n) {
        // The early return on an existing parentPowerNetwork is what stops the recursion from
        // revisiting conduits; depth grows with the length of a conduit chain.
        if (null != conduit.parentPowerNetwork) {
            return;
        }

        // A null network starts a new one, typed after this conduit's structure and added to the
        // global list.
        if (null == n) { 
            n = new PowerNetwork(conduit.parentStructure.type);
            GameManager.Instance.powerNetworks.Add(n);
        }

        n.TryAddConduit(conduit);

        // Only face directions flagged in matchingNeighbors are followed. Neighbouring buildings
        // and structures add producers and consumers, path structures add only consumers, and any
        // conduit found in a slot continues the flood.
        for (int i = 0; i < GridData.faceDirections.Length; i++) {
            int dirInt = GridData.faceDirections[i]; 
            if (!conduit.matchingNeighbors[dirInt]) { continue; }

            Block c = Instance.GetBlock(conduit.parentStructure.block.Position.Offset(dirInt));
            if (c == null) { continue; }

            Building b = c.GetBuilding();
            if (null != b) {
                n.TryAddProducer(b.powerProducer);
                n.TryAddConsumer(b.powerConsumer);
            }

            if (null != c.structure) {
                n.TryAddProducer(c.structure.powerProducer);
                n.TryAddConsumer(c.structure.powerConsumer);

                if (null != c.structure.powerConduit) {
                    ConnectToPowerNetwork(c.structure.powerConduit, n);
                }
            }
            if (null != c.pathStructure) {
                n.TryAddConsumer(c.pathStructure.powerConsumer);

                if (null != c.pathStructure.powerConduit) {
                    ConnectToPowerNetwork(c.pathStructure.powerConduit, n);
                }
            }

            if (null != c.overlayStructure) {
                n.TryAddConsumer(c.overlayStructure.powerConsumer);
                n.TryAddProducer(c.overlayStructure.powerProducer);

                if (null != c.overlayStructure.powerConduit) {
                    ConnectToPowerNetwork(c.overlayStructure.powerConduit, n);
                }
            }

        }
    }

    public void ScanAllOneWayModifiers() {

        List<Structure> modifiers = BuildingManager.Instance.structures.GetList(StructureType.OneWay);        
        if (null == modifiers) { return; }
        
        // Every one-way modifier propagates again; no list means nothing to do.
        foreach (OneWayModifier s in modifiers) {
            s.Propagate();
        }    
    }

    public Block CreateGround(GridPos position, GroundType groundType) {
        Block b = CreateEmptyBlock(position);
        return b;
    }

    public void UpdateMetadataNear(Block b) {
        // A null block only logs.
        if (b == null) { 
            Debug.Log("Block is null, can't update metadata"); 
            return;
        }
        // Processed at once, together with anything else already queued.
        modifiedPositionQueue.Add(b.Position);
        ProcessMetadataQueue();
    }

    // START METADATA PROPOGATION
    private void LoadNeighborBlocksForPositions(List<GridPos> positionList) {
        for (int i = 0; i < positionList.Count; i++) {
            Block b = GetBlock(positionList[i]);
            if (b != null) {
                b.data.LoadNeighborBlocks();
            }
        }
    }

    public void CalcMatchingNeighborsForPositions(List<GridPos> positionList) {
        for (int i = 0; i < positionList.Count; i++) {
            // Agents standing on a refreshed node with a valid path get a path recalculation
            // queued, and access points there relink.
            NavData n = NavManager.Instance.GetData(positionList[i]);
            if (null != n) {
                n.CalcMatchingNeighbors();
                if (null != n.occupyingAgent && n.occupyingAgent.pathState == PathfindState.Valid) {
                    n.occupyingAgent.QueuePathRecalc();
                }
            }
            AccessPoint a = NavManager.Instance.GetAccessPoint(positionList[i]);
            if (a != null) {
                a.RecalcNavLink();
            }
        }
    }
		
	private void CalcPathConnectionsForPositions(List<GridPos> positionList) {
        for (int i = 0; i < positionList.Count; i++) {
            GridPos pos = positionList[i];
            Block b = GetBlock(pos);
            if (b != null) {    
                b.CalcPathConnectionsAndDisplay();
            }
        }
    }
		
	private void UpdateBuildingsAndStructuresForPositions(List<GridPos> positionList) {
        // Buildings are collected once each because one building covers many positions; structures
        // are appended per position, so each gets CalcMetadata once for every listed position it
        // occupies.
        List<Building> changedBuildings = new List<Building>();
        List<Structure> changedStructures = new List<Structure>();

        foreach (GridPos p in positionList) {
        	Block b = Instance.GetBlock(p);
        	if (null != b) {
				 if (null != b.obstructingBuilding && !changedBuildings.Contains(b.obstructingBuilding)) {
					changedBuildings.Add(b.obstructingBuilding);
				 }
				 
				if (null != b.building && !changedBuildings.Contains(b.building)) {
					changedBuildings.Add(b.building);
				}

				if (null != b.structure) {
					changedStructures.Add(b.structure);
				}

                if (null != b.pathStructure) {
                    changedStructures.Add(b.pathStructure);
                }

                if (null != b.overlayStructure) {
                    changedStructures.Add(b.overlayStructure);
                }
			}
        }

        foreach (Building building in changedBuildings) {
            building.CalcMetadata();
        }

        foreach (Structure s in changedStructures) {
            s.CalcMetadata();
        }
    }

	private void DisableInvisible() {
	}
    // END METADATA PROPOGATION

		
		
	// Water related functionality
		
	public void CreateWater(GridPos position, float fill, float fillThisUpdate, bool isSource, bool isAtRest) {
		if (!InBounds(position)) {
			return;
		}

        // Three outcomes: no block creates a block plus water at the position, a block with water
        // is refilled to 1, and a block that allows water fill gets new water. Any other block
        // only logs a warning.
        WaterBlock w;
		Block b = GetBlock(position);
		if (b == null) {
            b = CreateEmptyBlock(position);
            Vector3 pos = position.WorldVector;
            GameObject g = Instantiate(waterBlockPrefab, pos, Quaternion.identity);
            w = g.GetComponent<WaterBlock>();
            w.block = b;
            b.water = w;
		} else {
			if (null != b.water) {
				// Existing water ignores the fill arguments, is set to full and is not added to
				// waterBlocks again.
				b.water.fill = 1f;
				b.water.UpdateRender();
				return;
			} else if (b.allowsWaterFill) {
                GameObject g = Instantiate(waterBlockPrefab, position.Vector, Quaternion.identity);
                w = g.GetComponent<WaterBlock>();
				w.block = b;
				b.water = w;

                UpdateMetadataNear(b);
			} else {
                Debug.LogWarning("Can't create water at " + position);
				return;
			}
		}
        // New water gets its fill values only after metadata was refreshed, and is then rendered
        // and tracked.
        UpdateMetadataNear(b);
		w.fill = fill;
		w.fillThisUpdate = fillThisUpdate;
		w.isSource = isSource;
        w.isAtRest = isAtRest;
		w.UpdateRender();
		waterBlocks.Add(w);
	}
		
    public bool InBounds(GridPos pos) {
        return true;
    }

    private void SetSelectedObject(object type) {
        Debug.Log("Setting cursor object to " + type);
        selectedObjectType = type;
    }

    public void RegisterTerrainColumn(TerrainColumn c) {
        // Overwrites any column already registered at the same position.
        terrainColumns[c.position] = c;
    }

    private void RegisterBlockAtPosition(Block b, GridPos position) {
        // Adds to both the lookup and the ordered list.
        blocks[position] = b;
        blockList.Add(b);
    }

    public void SmoothCornersDown(GridPos position) {
        Block b = GetBlock(position);
        // Only blocks with ground are smoothed; the queue is processed either way and returns at
        // once when empty.
        if (b != null && b.ground != null) {
            b.ground.SmoothCornersDown();
        }
        ProcessMetadataQueue();
    }

    public void SmoothCornersUp(GridPos position) {
        // Throws when no column exists at the position.
        GetTerrain(position).SmoothCornersUp();
        ProcessMetadataQueue();
    }

    private bool IsClampRangeObstructed(TerrainColumn c, int targetY) {
        List<GridPos> clampPositions = new List<GridPos>();
        // Rows from the column's lowest block row to targetY inclusive, in either direction:
        // lowest 3 and target 5 gives 3, 4, 5; target 1 gives 3, 2, 1.
        if (targetY >= c.globalMinBlockY) {
            for (int y = c.globalMinBlockY; y <= targetY; y++) {
                clampPositions.Add(new GridPos(c.position.x, y, c.position.z));
            }
        } else {
            for (int y = c.globalMinBlockY; y >= targetY; y--) {
                clampPositions.Add(new GridPos(c.position.x, y, c.position.z));
            }
        }

        foreach (GridPos testPos in clampPositions) {
            Block testBlock = GetBlock(testPos);
            if (null != testBlock) {
                Debug.Log("TESTING BLOCK AT " + testBlock.Position + ":" + testBlock.obstructingBuilding);
                // Foundations, structures, overlays and non-footpath paths block the edit; foot
                // paths do not, because TestRespositionTerrainStructure moves them afterwards.
                if (null != testBlock.obstructingBuilding || null != testBlock.structure || (null != testBlock.pathStructure && testBlock.pathStructure.type != StructureType.FootPath) || null != testBlock.overlayStructure) {
                    return true;
                }    
            }
        }
        return false;
    }

    public void CursorRemoveItemSource(ItemSource s) {
        if (null == s) { return; }
        ItemList removeCost = Crafting.CostForCursorTool(CursorTool.RemoveResource);
        // Checked against CanPlayerAfford and always charged to shared storage.
        if (!GameManager.CanPlayerAfford(removeCost)) {
            Menu.ShowTimedMessage(TextDisplay.LabelForInvalidReason(InvalidReason.CanNotAfford));
            return;
        }
        GameManager.Instance.SubtractFromShared(removeCost);
        CustomCursor.Instance.ClearSelection();
        CustomCursor.Instance.ClearHighlight();
        s.RemoveFromGame(true);
    }

    /// <summary>
    /// Raises (clampDirection dirUp), lowers (dirDown) or flattens (any other value) one terrain
    /// column to worldHeight, charging per unit of change. The steps run in a fixed order: obstruction check,
    /// cost, reshape the column and its 8 neighbours, reposition what stands on them, rebuild
    /// metadata, then reseat agents. Reseating before ProcessMetadataQueue would look up nav data
    /// that has not been rebuilt yet.
    /// </summary>
    public void ClampOrFillTerrainToWorldHeight(GridPos position, float worldHeight, int clampDirection) {
        TerrainColumn c = GetTerrain(position);
        // The target row is the floor of worldHeight divided by blockHeight.
        int targetY = Mathf.FloorToInt(worldHeight/GridPos.blockHeight);

        if (IsClampRangeObstructed(c, targetY)) {
            return;
        }

        // Neighbour columns are checked too, since their touching edges change as well.
        for (int x = 0; x < 8; x++) {
            TerrainColumn adj = GetTerrain(position.Offset(x));
            if (adj != null && IsClampRangeObstructed(adj, targetY)) {
                return;
            }
        }     

        List<GridPos> positionsToTestForGroundRemap = new List<GridPos>();
        // Captured at the lowest row before the edit, so repositioning finds what stood on the old
        // surface.
        positionsToTestForGroundRemap.Add(new GridPos(position.x, c.globalMinBlockY, position.z));

        int changeAmount;
        ItemList cost;

        if (clampDirection == GridData.dirUp) {
            changeAmount = c.AmountToFillToGlobalHeight(worldHeight);
            cost = Crafting.CostForCursorTool(CursorTool.BlockUp);
        } else if (clampDirection == GridData.dirDown) {
            changeAmount = c.AmountToClampToGlobalHeight(worldHeight);
            cost = Crafting.CostForCursorTool(CursorTool.BlockDown);
        } else {
            changeAmount = c.AbsDiffFromGlobalHeight(worldHeight);
            cost = Crafting.CostForCursorTool(CursorTool.FlattenUp);
        }

        // No change means nothing is charged or modified.
        if (changeAmount == 0) { return; }
        // The per-unit cost is multiplied by the change: 3 units cost three times the tool's
        // price.
        ItemList total = cost.MultipliedList(changeAmount);

        if (!GameManager.CanPlayerAfford(total)) {
            Menu.ShowTimedMessage(TextDisplay.LabelForInvalidReason(InvalidReason.CanNotAfford));
            return;
        }

        GameManager.Instance.SubtractFromShared(total);

        // CREATE REMAPPING
        int originalMinBlockY = c.globalMinBlockY;
        if (clampDirection == GridData.dirUp) {
            c.FillToGlobalHeight(worldHeight);
        } else if (clampDirection == GridData.dirDown) {
            c.ClampToGlobalHeight(worldHeight);
        } else {
            c.SetCornersToGlobalHeight(worldHeight, true);
        }
        AddRemapping(c, originalMinBlockY);
        c.ApplyHeightsToMesh(true);

        // UPDATE ADJACENT COLUMNS TO SHAPE TERRAIN
        for (int x = 0; x < 8; x++) {
            GridPos pos = position.Offset(x);
            TerrainColumn t = GetTerrain(pos);
            if (t != null) {
                int tOriginalMinBlockY = t.globalMinBlockY;
                positionsToTestForGroundRemap.Add(new GridPos(pos.x, t.globalMinBlockY, pos.z));
                // A side neighbour x shares its side Inverse(x) with this column; a corner
                // neighbour x ≥ 4 shares its corner Inverse(x - 4).
                if (x < 4) {
                    if (clampDirection == GridData.dirUp) {
                        t.RaiseHeightForCornersOnSide(GridData.Inverse(x), worldHeight);
                    } else if (clampDirection == GridData.dirDown) {
                        t.LowerHeightForCornersOnSide(GridData.Inverse(x), worldHeight);
                    } else {
                        t.SetHeightForCornersOnSide(GridData.Inverse(x), worldHeight, true);
                    }
                    t.ApplyHeightsToMesh(true);
                } else {
                    if (clampDirection == GridData.dirUp) {
                        t.RaiseCorner(GridData.Inverse(x - 4), worldHeight);
                    } else if (clampDirection == GridData.dirDown) {
                        t.LowerCorner(GridData.Inverse(x - 4), worldHeight);
                    } else {
                        t.SetCorner(GridData.Inverse(x - 4), worldHeight, true);
                    }
                    t.ApplyHeightsToMesh(true);
                }
                AddRemapping(t, tOriginalMinBlockY);
            }
        }


        // REMAP GROUND STRUCTURES AND ENTITIES
        foreach (GridPos p in positionsToTestForGroundRemap) {
            // Moves paths, item sources and water columns from the old surface rows to the new
            // ones before metadata is rebuilt.
            TestRespositionTerrainStructure(p);
        }
        TerrainManager.ApplyTerrainModification();
        
        ProcessMetadataQueue();
        
        // CHECK FOR ANY REMAPPINGS THAT WERE CLEARED FROM THE MAP IN THIS PROCESS (CLAMP UP INTO STUMP)
        foreach (KeyValuePair<ItemConveyor, GridPos> entry in conveyorsToRemap) {
            NavData testData = NavManager.Instance.GetData(entry.Value);
            Debug.Log("Testing move from " + entry.Key + " to " + testData);

            if (null != testData) {
                if (testData.occupyingAgent == entry.Key) {
                    entry.Key.MoveToCurrentPositionAndRotation();
                } else if (null == testData.occupyingAgent) {
                    Debug.Log("REPOSITION " + entry.Key + " to " + testData);
                    entry.Key.RepositionToNode(testData);
                } else {
                    Debug.LogError("Couldn't reposition, target remap node is occupied by something else!");
                }
            } else {
                Debug.LogError("Couldn't find next nav node after remapping! Agent will have null occupying node");
            }
        }

        // Both maps are cleared so the next edit starts empty.
        remappingDictionary.Clear();
        conveyorsToRemap.Clear();
    }

    private void AddRemapping(TerrainColumn c, int originalY) {
        int x = c.position.x;
        int z = c.position.z;
        int newY = c.globalMinBlockY;

        GridPos finalPos = new GridPos(x, newY, z);

        // Rows between the old and new lowest row map to the new row: old 2 and new 5 remaps rows
        // 2, 3, 4; old 5 and new 2 remaps 5, 4, 3; an unchanged row maps to itself.
        if (newY > originalY) {
            for (int i = originalY; i < newY; i++) {
                QueueForRemap(new GridPos(x, i, z), finalPos);
            }
        } else if (newY < originalY) {
            for (int i = originalY; i > newY; i--) {
                QueueForRemap(new GridPos(x, i, z), finalPos);
            }
        } else if (newY == originalY) {
            QueueForRemap(new GridPos(x, newY, z), finalPos);
        }
    }

    private void QueueForRemap(GridPos originalPos, GridPos finalPos) {
        // A later mapping for the same row replaces an earlier one.
        remappingDictionary[originalPos] = finalPos;
        NavData d = NavManager.Instance.GetData(originalPos);
        // An agent on the old node is detached from it now and recorded for reseating after nav
        // data is rebuilt.
        if (null != d && null != d.occupyingAgent) {
            ItemConveyor a = d.occupyingAgent;
            conveyorsToRemap[a] = finalPos;
            NavManager.Instance.SetOccupied(a.occupiedNode, null);
            a.occupiedNode = null;
        }
    }

    private void SetAllEdgesAndCornersTouchingPosToHeight(GridPos position, float worldHeight) {
        // Same neighbour geometry as ClampOrFillTerrainToWorldHeight, passing false to each height
        // setter; missing neighbours are skipped.
        for (int i = 0; i < 8; i++) {
            GridPos pos = position.Offset(i);
            TerrainColumn adj = GetTerrain(pos);
            if (adj == null) { continue; }
            if (i < 4) {
                adj.SetHeightForCornersOnSide(GridData.Inverse(i), worldHeight, false);
                adj.ApplyHeightsToMesh(true);
            } else {
                adj.SetCorner(GridData.Inverse(i - 4), worldHeight, false);
                adj.ApplyHeightsToMesh(true);
            }
        }
    }

    public void TestRespositionTerrainStructure(GridPos oldPosition) {
        Block b = GetBlock(oldPosition);
        
        if (null != b) {
            TerrainColumn c = GetTerrain(oldPosition);
            // The new position is the same x and z on the column's current lowest row.
            GridPos newPosition = new GridPos(oldPosition.x, c.globalMinBlockY, oldPosition.z);

            if (null != b.pathStructure) {
                bool doMove = false;

                GroundFillState dataState;
                GroundFillData groundData = Instance.FillDataForPos(oldPosition);
                dataState = groundData.fillState;

                // A path moves when its row is now fully filled, when partial fill no longer
                // supports its type, or when an empty row has no valid foundation below.
                if (dataState == GroundFillState.Full) {
                    doMove = true;
                } else if (dataState != GroundFillState.None) {
                    if (Structure.CalcFoundationStateForStructure(b.pathStructure.type, dataState) != InvalidReason.None) {
                        doMove = true;
                    }
                } else {
                    GroundFillData foundationData = Instance.FoundationDataForPos(oldPosition);
                    if (Structure.CalcFoundationStateForStructure(b.pathStructure.type, foundationData.fillState) != InvalidReason.None) {
                        doMove = true;
                    }
                }

                if (doMove) {           
                    // At the new row an unsupported path is removed from the game.
                    GroundFillData newFoundationData = Instance.FoundationDataForPos(newPosition);
                    if (Structure.CalcFoundationStateForStructure(b.pathStructure.type, newFoundationData.fillState) != InvalidReason.None) {
                        b.pathStructure.RemoveFromGame(false);
                    }
                    MovePathToBlock(b.pathStructure, newPosition);
                    TryQueueMetadata(oldPosition);
                    TryQueueMetadata(newPosition);
                }
            }
            if (null != b.itemSource) {
                // An item source moves only when its row changed; otherwise it is just re-placed
                // at the new terrain average height.
                if (c.globalMinBlockY != b.itemSource.block.Position.y) {
                    Debug.Log("Reposition item source");
                    b.itemSource.MoveToBlock(newPosition);
                } else {
                    b.itemSource.gameObject.transform.position = CreateVectorForPos(newPosition, OffsetType.TerrainAverage);
                }
                
            }
            if (null != b.waterColumn) {
                // A water column moves only when its row changed.
                if (c.globalMinBlockY != b.waterColumn.block.Position.y) {
                    b.waterColumn.MoveToBlock(newPosition);
                }
            }
        }
    }

    public void FillTerrainToWorldHeight(GroundType groundType, GridPos position, float worldHeight) {
        TerrainColumn c = GetTerrain(position);
        // Throws when no column exists at the position.
        c.FillToGlobalHeight(worldHeight);

        ProcessMetadataQueue();
    }

    public Block CreateEmptyBlock(GridPos createPosition) {
        Block gridBlock = new Block();
        // Registered in both the dictionary and blockList before its grid data and local terrain
        // data load.
        RegisterBlockAtPosition(gridBlock, createPosition);
        gridBlock.LoadGridData(createPosition);

        gridBlock.data.LoadLocalTerrainMetadata();

        return gridBlock;
    }

    public void ClearGridData() {
        Debug.Log("!!Clear Grid Data");

    	// Attached components of every block are destroyed before the collections are emptied.
    	for (int i = 0; i < blockList.Count; i++) {
            Block b = blockList[i];
            b.DestroyAttachedComponents();
		}

        blocks.Clear();
		blockList.Clear();

        terrainColumns.Clear();
        if (null != terrainGenStack) {
            terrainGenStack.Destroy();
        }
        terrainGenStack = null;

        // Emptied offsets make TestForItemSource log errors until InitializeDefaultItemGenData
        // runs again.
        randomItemOffsets.Clear();

        WaterManager.Instance.waterColumnDict.Clear();
        WaterManager.Instance.waterColumnList.Clear();

        TerrainManager.Instance.ClearTerrain();
    }

    public BehaviorTarget TargetAtPosition(GridPos pos) {
        Block b = GetBlock(pos);
        // A building wins over an item source on the same block.
        if (b != null) {
            if (null != b.building) {
                return b.building;
            } else if (null != b.itemSource) {
                return b.itemSource;
            }
        }
        return null;
    }

    public bool IsWaterAdjacent(GridPos centerPos) {
        // Looks at the four side neighbours and the position below each for water nodes.
        for (int i = 0; i < 4; i++) {
            GridPos offset = centerPos.Offset(i);
            NavData n = NavManager.Instance.GetData(offset);
            if (null != n && n.resourceItem == ItemType.Water) { return true; }

            NavData d = NavManager.Instance.GetData(offset.Down);
            if (null != d && d.resourceItem == ItemType.Water) { return true; }
        }
        return false;
    }

    /// <summary>
    /// Checks whether any position around the building foundation has water on top of its terrain
    /// </summary>
    /// <returns><c>true</c>, if water is adjacent, <c>false</c> otherwise.</returns>
    /// <param name="centerPos">Center position.</param>
    public bool IsWaterAdjacent(GridPos centerPos, BuildingType buildingType, int placeDir) {

        List<GridPos> exteriorPositions = Building.FoundationOuterPositions(buildingType, centerPos, placeDir, false);

        // Water counts when the terrain-top block of any outer foundation position has a water
        // column.
        foreach (GridPos exteriorPosition in exteriorPositions) {
            TerrainColumn t = GetTerrain(exteriorPosition);
            if (null != t) {
                Block w = GetBlock(t.TerrainTopPos());
                if (null != w && null != w.waterColumn) {
                    return true;
                }
            }
        }

        return false;
    }

    public void DestroyBlock(Block b, bool calcMetadata) {
        if (b == null) { return; }

        // Water only leaves the tracked list here; the other occupants are removed from the game
        // without metadata.
        if (null != b.water) {
            Instance.waterBlocks.Remove(b.water);
			b.water = null;
        }

        if (null != b.structure) {
            b.structure.RemoveFromGame(false);
        }

        if (null != b.building) {
            b.building.RemoveFromGame(false);
        }
        
        if (null != b.itemSource) {
            b.itemSource.RemoveFromGame(false);
        }

        if (null != b.pathStructure) {
            b.pathStructure.RemoveFromGame(false);
        }

        if (null != b.overlayStructure) {
            b.overlayStructure.RemoveFromGame(false);
        }

        // The key stays with null; UpdateMetadataNear then uses the removed block's position.
        blocks[b.Position] = null;
        blockList.Remove(b);

        if (calcMetadata) {
            UpdateMetadataNear(b);
        }
    }

    private int ConnectionDir(int dirInt) {
        switch (dirInt) {
        case 0:
            return 2;
        case 1:
            return 0;
        case 2:
            return 1;
        default:
            return 3;
        }
    }
		
	public void Fill(Block block, GridPos position, float fillThisUpdate) {
		// if no water block, create it
		if (block == null) {
			CreateWater(position, 0f, fillThisUpdate, false, false);
			return;
		}

        if (null == block.water) { return; }
		block.water.fillThisUpdate += fillThisUpdate;
	}

    public bool IsAccessible(GridPos testPos) {        
        if (!InBounds(testPos)) {
            return false;
        }

        // Inaccessible when there is no access node, or it is building-obstructed, unwalkable,
        // water-blocked, a chute or a water duct.
        NavData navData = NavManager.Instance.AccessPointNode(testPos);

        if (null == navData) {
            return false;
        } 

        if (navData.isBuildingObstructed || navData.navModifier == NavModifier.Unwalkable 
        || navData.navModifier == NavModifier.WaterBlocked || navData.navPathType == NavPathType.Chute
        || navData.navPathType == NavPathType.WaterDuct) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Determines whether the specified position can be built on.
    /// </summary>
    /// <returns><c>true</c> if the specified testPos is buildable; otherwise, <c>false</c>.</returns>
    /// <param name="testPos">Test position.</param>
    public bool IsBuildable(GridPos testPos, bool checkTerrain) {        
        if (!InBounds(testPos)) {
            return false;
        }

        // Any occupant or nav modifier rejects the position, as does a block holding any game
        // entity.
        NavData navData = NavManager.Instance.GetData(testPos);

        if (null != navData) {
            if (navData.isOccupied || navData.navModifier != NavModifier.None) {
                return false;
            }
        } 

        Block block = GetBlock(testPos);
        if (block != null) {
            if (block.HasAnyGameEntity()) {
                return false;
            }
        } 

        // When flat placement is required, the foundation must be Full.
        if (checkTerrain && GameManager.requireFlatBuildingPlacement) {
            GroundFillData fillData = FoundationDataForPos(testPos);
            if (fillData.fillState != GroundFillState.Full) {
                return false;
            }
        }
        return true;
    }

    public GroundFillData FillDataForPos(GridPos pos) {
        float[] corners = new float[4];
        Block b = GetBlock(pos);
        // With a structure on the block, each corner i is the higher of the structure's edge
        // height toward world direction i + 4 plus its worldHeight and the terrain corner i; a
        // None result falls back to the terrain alone.
        if (b != null && null != b.structure) {
            TerrainColumn c = GetTerrain(pos);
            if (null == c) { return new GroundFillData(GroundFillState.None, -1, corners); }

            // structures connecting to the terrain at this block
            for (int i = 0; i < 4; i++) {
                float h = (b.structure.NavEdgeHeightForWorldDir(i + 4)) + b.structure.worldHeight;
                corners[i] = Mathf.Max(h, c.GetGlobalCorner(i));
            }
            GroundFillData d = FillDataForCorners(corners, pos.y * GridPos.blockHeight);
            if (d.fillState != GroundFillState.None) {
                return d;
            }
        }

        return TerrainFillStateForPos(pos);
    }
		
    /// <summary>
    /// maxHeight ends as the lowest corner and minHeight as the highest, whatever the names say;
    /// both are compared against relativeToHeight, the bottom of the row.
    /// </summary>
    public GroundFillData FillDataForCorners(float[] corners, float relativeToHeight) {
        float maxHeight = universeMax; // Should be overwritten by a local height
        float minHeight = -universeMax; // Should be overwritten by a local height
        GroundFillState output = GroundFillState.Full;
        int dir = -1; // Default value
                      
        // Calculate the min and max heights 
        for (int i = 0; i < 4; i++) {
            if (corners[i] < maxHeight) {
                maxHeight = corners[i];
            }
            if (corners[i] > minHeight) {
                minHeight = corners[i];
            }
        }

        // Full when even the lowest corner reaches the top of the row.
        if (maxHeight >= relativeToHeight + GridPos.blockHeight) {
            return new GroundFillData(GroundFillState.Full, dir, corners);
        } else if (maxHeight < relativeToHeight) {
            if (minHeight > relativeToHeight) {
                return new GroundFillData(GroundFillState.CliffSide, dir, corners);
            } else {
                return new GroundFillData(GroundFillState.None, dir, corners);
            }
        } else {

            // The lowest corner is inside the row here, so None only occurs when every corner
            // equals the bottom.
            if (minHeight <= relativeToHeight) {
                return new GroundFillData(GroundFillState.None, dir, corners);
            }

            // A spread over 1 between highest and lowest corner is a CliffBase.
            if ((minHeight - maxHeight) > 1f) {
                return new GroundFillData(GroundFillState.CliffBase, dir, corners);
            }

            float c0 = corners[0];
            float c1 = corners[1];
            float c2 = corners[2];
            float c3 = corners[3];
            // Paired corners form a ramp: {1, 1, 0.5, 0.5} gives c0 > c3, so dir 3, and a spread
            // of 0.5 (not above 0.5) makes it PartialRamp. Spreads above 0.5 are steep, and
            // unpaired corners are uneven.
            if (c0 == c1 && c2 == c3) {
                // Top and bottom shifted
                dir = c0 > c3 ? 3 : 1;

                if (minHeight - maxHeight > .5f) {
                    return new GroundFillData(GroundFillState.SteepRamp, dir, corners);
                } else {
                    return new GroundFillData(GroundFillState.PartialRamp, dir, corners);
                }
            } else if (c1 == c2 && c3 == c0) {
                // Foreground and background shifted
                dir = c0 < c1 ? 0 : 2;

                if (minHeight - maxHeight > .5f) {
                    return new GroundFillData(GroundFillState.SteepRamp, dir, corners);
                } else {
                    return new GroundFillData(GroundFillState.PartialRamp, dir, corners);
                }
            }

            if (minHeight - maxHeight > .5f) {
                return new GroundFillData(GroundFillState.SteepUneven, dir, corners);
            } else {
                return new GroundFillData(GroundFillState.PartialUneven, dir, corners);
            }
        }
    }

    public GroundFillData TerrainFillStateForPos(GridPos pos) {
        TerrainColumn t = GetTerrain(pos);
        // A missing column reports None with direction -1 and zeroed corners.
        if (t == null) {
            return new GroundFillData(GroundFillState.None, -1, new float[4]);
        }
        return t.FillDataForBlock(pos.y);
    }

    public bool CanContainWater(GridPos p) {
        // Fully filled terrain, a dam whose state is false, and a solid structure that fills the
        // block cannot hold water.
        GroundFillData d = TerrainFillStateForPos(p);
        GroundFillState fillState = d.fillState;
        if (fillState == GroundFillState.Full) {
            return false;
        }
        Block b = GetBlock(p);
        if (b != null && null != b.structure) {
            if (b.structure.type == StructureType.Dam) {
                Dam dam = (Dam)b.structure;
                if (!dam.GetBoolState()) {
                    return false;
                }
            }
            if (b.structure.FillState() == GroundFillState.Full && Structure.IsSolid(b.structure.type)) {
                return false;
            }
        }
        return true;
    }

    public GroundFillData FoundationDataForPos(GridPos pos) {
        GroundFillData d1 = FillDataForPos(pos);
        // An empty position is still a foundation when the structure below has a walkable top,
        // which yields Full with every corner at its worldHeight plus blockHeight, or when the
        // position below is Full.
        if (d1.fillState == GroundFillState.None) {
            // TEST STRUCTURE
            Block b = GetBlock(pos.Down);
            if (b != null && null != b.structure && Structure.PathTypeForStructureTop(b.structure.type) != NavPathType.None) {
                float[] floats = new float[4];
                for (int i = 0; i < 4; i++) {
                    floats[i] = b.structure.worldHeight + GridPos.blockHeight;
                }
                return new GroundFillData(GroundFillState.Full, -1, floats);
            }

            GroundFillData newData = FillDataForPos(pos.Down);
            if (newData.fillState == GroundFillState.Full) {
                return newData;
            }
        }
        return d1; 
    }

    public InvalidReason SupportStateForStructure(StructureType structure, GridPos pos, int facingDir) {
        // Direct foundation support suffices; otherwise any face direction with a matching anchor
        // makes the placement valid, and the foundation reason is returned when none does.
        GroundFillData d = Instance.FoundationDataForPos(pos);
        InvalidReason returnState = Structure.CalcFoundationStateForStructure(structure, d.fillState);
        if (returnState == InvalidReason.None) { return InvalidReason.None; }

        for (int i = 0; i < GridData.faceDirections.Length; i++) {
            if (HasValidAnchorInDirection(structure, pos, facingDir, GridData.faceDirections[i])) {
                return InvalidReason.None;
            }
        }
        return returnState;
    }

    private bool HasValidAnchorInDirection(StructureType type, GridPos buildPos, int facingDir, int offsetDir) {
            
        // Both sides must agree: the new type needs an internal anchor toward offsetDir, and the
        // neighbour's structure, or its path when there is none, needs an external anchor facing
        // back.
        if (!Structure.HasInternalAnchorInGlobalDir(type, offsetDir, facingDir)) { return false; }

		Block b = GetBlock(buildPos.Offset(offsetDir));
        if (b == null) { return false; }
        Structure s = b.structure;
        if (null == s) {
            s = b.pathStructure;
        }

        if (null == s) { return false; }
        
        int inverse = GridData.Inverse(offsetDir);
        if (!Structure.HasExternalAnchorInGlobalDir(s.type, inverse, s.facingDir)) { return false; }

        // Anchoring down onto a structure, through dirDown, also needs a walkable top, except
        // for block-cursor types.
        if (offsetDir == GridData.dirDown 
        && !Structure.UsesBlockCursor(type) 
        && Structure.PathTypeForStructureTop(s.type) == NavPathType.None) {
            return false;
        }

        return true;
    }

    public Building TryGetBuilding(GridPos p, bool includeObstructed) {
        Block block = GetBlock(p);
        // The obstructing building is returned only on request, and only when the block has no
        // building of its own.
        if (block == null) { return null; }
        if (null != block.building) {
            return block.building;
        } 
        if (includeObstructed) {
            return block.obstructingBuilding;
        }
        return null;
    }

    public static Building HighestBuilding(GridPos p) {
        // Scans from row 32 down to row -32 and returns the first building found, so the topmost
        // one wins.
        for (int i = Instance.heightRadius; i >= -Instance.heightRadius; i--) {
            Block b = Instance.GetBlock(p.x, i, p.z);
            if (null != b) {
                Building c = b.GetBuilding();
                if (null != c) {
                    return c;
                }
            }
        }
        return null;
    }

    public static int GetRandomTerrainSeed() {
        // Requires InitializeRandomSeed to have run.
        return Instance.terrainSeedGenerator.Next(0, int.MaxValue);
    }

    public static int DiameterForMapSizeType(MapSizeType type) {
        // Diameters double per size step; unknown values get 256, the same as Large.
        switch(type) {
            case MapSizeType.ExtremeSmall:
            return 32;
            case MapSizeType.Small:
            return 64;
            case MapSizeType.Medium:
            return 128;
            case MapSizeType.Large:
            return 256;
            case MapSizeType.ExtremeLarge:
            return 512;
            default:
            return 256;
        }
    }

    public AccessType DefaultAccessForPos(StructureType structureType, GridPos p, out int arrowDir) {

        // Checks the four side neighbours in order, and the first decisive one sets arrowDir. Out
        // when the neighbouring building treats this node as an output; for rails, In only when
        // the neighbour is the building's own block or the next cell beyond it is; other types are
        // In. With no match arrowDir is -1 and the result InOut.
        NavData nav = NavManager.Instance.GetData(p);
        if (null != nav) {
            for (int i = 0; i < 4; i++) {
                arrowDir = i;
                NavData neighbor = nav.navNeighbors[i];
                
                if (null != neighbor && null != neighbor.parentBlock && null != neighbor.parentBlock.obstructingBuilding) {
                    Building b = neighbor.parentBlock.obstructingBuilding;
                    if (b.IsOutputAccessNode(nav)) {
                        return AccessType.Out;
                    } else if (structureType == StructureType.Rail) {
                        
                        if (null != neighbor.parentBlock.building) {
                            return AccessType.In;
                        }

                        GridPos offsetPos = neighbor.position.Offset(i);
                        
                        if (Instance.TryGetBuilding(offsetPos, false) == neighbor.parentBlock.obstructingBuilding) {
                            return AccessType.In;
                        }
                                               
                    } else {
                        return AccessType.In;
                    }

                }
            }
        } 

        arrowDir = -1;
        return AccessType.InOut;
    }
}
