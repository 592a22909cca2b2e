using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Central game controller. Holds shared stock, population and happiness figures, research progress
/// and power networks, and runs the new-game and load flows. Other systems reach it through
/// Instance.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no check for an existing copy, so the last GameManager to wake becomes the
    /// one Instance returns.
    /// </summary>
    static GameManager instance;
    public static GameManager Instance { get { return instance; } }

    public GameState _gameState;
    public bool useLogs;
    
    public int gold;

    public int baseLevel;

    // Beyond the base, how many houses are allowed at this level?
    public int houseMax;

    // Beyond the base, how many houses are currently constructed?
    public int houseCurrent;
    
    // How many agents are allowed before unhappiness takes hold?
    public int populationMax;
    
    // How many agents are currently outstanding?
    public int populationCurrent;

    // How many units are building others?
    public int buildingPopulation;

    public int happinessRequired;
    public int happinessProvided;

    // Time to reconsider the following calculations?
    // happinessRequired = populationCurrent
    // happinessRatio = (float)happinessProvided / happinessRequired;
    // Whenever an agent is spawned / removed, CalculatePopulation()
    public float happinessRatio;
    public int happinessRating;

    public float happinessProductionMultiplier;

    public bool creativeMode;

    public Crafting crafting;

    public bool hasSpawnedRailCart;

    // Flags for easily switching out gameplay modes
    // usePlayerInventory - whether there's a standalone inventory for unique player powers and resources
    public static bool usePlayerInventory = true;

    // requireFlatBuildingPlacement - whether buildings are forced onto flat ground
    public static bool requireFlatBuildingPlacement = true;

    // researchAddedImmediately - whether researched items added to inventory before completing research
    public static bool researchAddedImmediately = true; // == !researchConsumesAllResources

    // useGenericFlexibleResearch - whether a single button invests into the active research track
    public static bool useGenericFlexibleResearch = false;


    // useDynamicAgentCost - whether the agent building page recalculates population cost
    public static bool useDynamicAgentCost = false;

    // addGoldCostToCrafting - whether the agent building page recalculates gold cost
    public static bool addGoldCostToCrafting = false;

    // quantizeTerrain - whether to require integer-divisible terrain heights (true) or allow continuous values (false)
    public static bool quantizeTerrain = true;

    public AnimationCurve testCurve;

    // useHouses - whether there's a cap to population or not
    public static bool useHouses = true;

    // startWithBase - whether the starting state includes the functional base, instead of only the scaffolding
    public static bool startWithBase = true;

    // useGoldEconomy - whether gold is earned by selling, current base resources give 5x bonus when selling, and gold is acquired progressively through base upgrades
    public static bool useGoldEconomy;

    // useConstructionPits - whether buildings can be wood or stone - stone is util to balance stone wheel cost
    public static bool useConstructionPits;

    // Flags to simplify the basegame
    // convertBaseDropoffToGold - not recommended - the idea is that dropping off resources to base converts to gold... but agents need to prioritize that resource
    public static bool convertBaseDropoffToGold;

    // startWithFarming - removes early sawmill and building, begins at silo level
    public static bool startWithFarming;

    // useFertilizer - use fertilizer in the early game - more complex
    public static bool useFertilizer;

    // produceWorkersFromHouse - implies extra automation / complexity, and reduced goods output (trading to workers)
    public static bool produceWorkersFromHouse;

    // sellAtBase - requires transport from market to base for selling
    public static bool sellAtBase;

    // sellGoodsAtHouses - commodities also sold at housing structures
    public static bool sellGoodsAtHouses;

    public static bool canUpgradeBase;

    // allUpgradesUseCommonInventory - building upgrades pull from shared inventory instead of the building where the upgrade is active
    public static bool allUpgradesUseCommonInventory = true;

    // allAgentsUseCommonInventory - agents pull from shared inventory instead of the building where the upgrade is active
    public static bool allAgentsUseCommonInventory = true;

    // transferGoldInstantlyToBase - sold gold is transferred to shared base inventory to reduce inventory count overhead
    public static bool transferGoldInstantlyToBase = true;

    // useSharedStorageInventory - makes it easier to track inventory counts, probably the basegame
    // other inventory independence flags could snapshot state in any transition pages to/from the menu
    public static bool useSharedStorageInventory = true;

    public static bool allowWaterPower;

    // agentsCanExchangeAnywhereOnBuilding - enables master/workers scenario for a single building (one agent does work inside, others deliver/pickup at exchange tile)
    // not great for mobile infrequent deliveries (depositing onto conveyors, spraying crafters) as it clogs up exchange
    // probably fine for frequent deliveries or pickups
    public static bool agentsCanExchangeAnywhereOnBuilding = true;

    // useResourceMeters - display inventory meters on buildings (as opposed to producing caution icons with mouse hovering)
    public static bool useResourceMeters = true;

    // finalizeImmediately - no post-control gameplay settings / panel
    public static bool finalizeImmediately = true;

    // allowFilterOverflow - redirect flagged items to other inventories when full
    public static bool allowFilterOverflow = true;

    // disableEarlyResearch - don't show tech tree until lodge building
    public static bool disableEarlyResearch = true;

    public static bool happinessTracksWorkerCount = false;

    // useUnhappiness - apart from BASE and LODGE, are there other buildings which use it, or is population an artificial cap?
    public static bool useUnhappiness;

    // useKnowledgeFilter - Player can specify research
    public static bool useKnowledgeFilter = true;

    // researchCostsGold - Research pulls from shared gold pool
    public static bool researchCostsGold = true;

    // buildingsRequireCapacity - Buildings have a capacity limit on stored Utility items, based on workforce
    public static bool buildingsRequireCapacity = true;

    // displayAffordability - Craftable item buttons have a gold color if player or shared inventory require supplementation
    public static bool displayAffordability = true;

    // useSimpleConsumption - Use the new base consumption system (over Unhappiness)
    public static bool useSimpleConsumption = true;

    // useFilterSellable - Item filters can be set to Sellable
    public static bool useFilterSellable = true;

    // ignoreAccessPoints - Use tiles under buildings as access points (first in base game).
    public static bool ignoreAccessPoints = true;

    public Building baseToDisplay;

    public Inventory _playerInventory;
    public ItemList researchInventory;
    public ItemList sharedInventory;

    public System.Random rng;

    public Transform terrainParent;
    public Transform nodeParent;
    public Transform itemSourceParent;
    public Transform structureParent;

    public int mapSize;
    public float mapCreateVersion;
    public float lastSavedVersion;

    public int teleportations;
    public bool allowTerrainPurchases;

    public static float maxWorldY = 1000;
    public static float minWorldY = -1000;

    public static int maxBaseLevel = 10;

    public Recipe recipeToDisplay;
    public TutorialManager tutorialManager;

    public Data data;
    
    public bool isLoading;
    public bool isMapDisplayed;

    public GameObject waterPlane;

    public List<PowerNetwork> powerNetworks;
    public ItemType activeResearchType;

    public bool isSharedInventoryStale;

    public List<DebugLine> debugLineQueue;
    public float debugDuration;

    public string currentFileName;

    public bool isRestoredFromAutosave;

    public float tutorialAssessCountdown;

    public string loadErrorMessage;

    public bool isSaveFileStale;

    public List<HotbarConfigRecord> hotbarConfigRecords;
    
    void Awake()
    {
        // Null here means no save file name yet. TryLoad only adopts the loaded name while this is
        // null, and ClearMap resets it for the same reason.
        currentFileName = null;
        
        instance = this;
        rng = new System.Random();

        hotbarConfigRecords = new List<HotbarConfigRecord> { };

        data = new Data();
        powerNetworks = new List<PowerNetwork>();
        sharedInventory = new ItemList();
        // Item prefabs are loaded before Crafting and the player inventory are built, so those can
        // use them.
        PrefabManager.Instance.LoadItemPrefabs();
        crafting = new Crafting();
        
        if( usePlayerInventory)
        {
            _playerInventory = gameObject.AddComponent<Inventory>();
            _playerInventory.Init();
            _playerInventory.isStorage = true;
            // The gold slot is capped at int.MaxValue, so gold is never limited by slot capacity.
            _playerInventory.CreateItemSlot( SlotType.Storage, ItemType.Gold, int.MaxValue );
            // CreateStorageSlots takes 100 and 1000 as its arguments. The player inventory is only
            // built when usePlayerInventory is set, yet ClearGameState, RecalcSharedInventory and
            // playerGold use it without a null check.
            _playerInventory.CreateStorageSlots( 100, 1000 );
        }

        researchInventory = new ItemList();
        
        // Empty scene objects act as parents that keep terrain, navigation nodes, item sources and
        // structures grouped in the hierarchy.
        GameObject terrainP = new GameObject();
        terrainP.name = "Terrain";
        terrainParent = terrainP.transform;
        GameObject nodeP = new GameObject();
        nodeP.name = "Navigation Nodes";
        nodeParent = nodeP.transform;
        GameObject itemsP = new GameObject();
        itemsP.name = "Item Sources";
        itemSourceParent = itemsP.transform;
        GameObject structuresP = new GameObject();
        structuresP.name = "Structures";
        structureParent = structuresP.transform;

        debugLineQueue = new List<DebugLine>();
	}
    
	void Update()
	{
        // Runs before the pause check, so the shared totals stay current while the game is paused.
        if( isSharedInventoryStale)
        {
            RecalcSharedInventory();
        }

        if( tutorialAssessCountdown > 0f)
        {
            // Counts down in menu time, so the tutorial check still fires while paused. It fires
            // once, on the frame the value crosses zero. OnGameObjectsLoaded sets it to 2 seconds.
            tutorialAssessCountdown -= TimeManager.deltaMenuTime;
            if( tutorialAssessCountdown <= 0f)
            {
                tutorialManager.AssessState();
            }
        }
        
        // Everything below only runs on unpaused frames. While paused, the save is not flagged
        // stale and power output is not recalculated.
        if( TimeManager.isPaused)
        {
            return;
        }
        // Any unpaused frame counts as an unsaved change.
        isSaveFileStale = true;
        for( int i=0; i < powerNetworks.Count; i++)
        {
            powerNetworks[i].CalcOutput();
        }
	}

    /// <summary>
    /// The setter passes every state change to the menu, so set state through this property and not
    /// through _gameState.
    /// </summary>
    public GameState gameState
    {
        get { return _gameState; }
        set 
        {
            _gameState = value;
            Menu.Instance.SetInGameState( value);
        }
    }

    /// <summary>
    /// Static shortcut to the singleton's inventory. It is null when usePlayerInventory is off.
    /// </summary>
    public static Inventory PlayerInventory
    {
        get { return instance._playerInventory; }
    }

    // NOTE: other inventory changes have identical code effectively
    public void SpendGoldFromList( ItemList costList)
    {
        // custom methods that resolve historical flag schisms with deposit gold (e.g. to base, not player)
        int goldNeeded = costList.Count(ItemType.Gold);
        // Only gold is taken here, from the player inventory. Any other item in the list is left
        // alone.
        if (goldNeeded > 0)
        {
            ModifyPlayerResource(ItemType.Gold, -goldNeeded);
        }
    }

    /// <summary>
    /// Puts a cost list back into shared stock. Gold goes to the player inventory, and every other
    /// stockable item goes into the display base's inventory.
    /// </summary>
    public void AddToShared( ItemList costList)
    {
        // custom methods that resolve historical flag schisms with deposit gold (e.g. to base, not player)
        int goldNeeded = costList.Count(ItemType.Gold);
        if (goldNeeded > 0)
        {
            ModifyPlayerResource(ItemType.Gold, goldNeeded);
        }

        // find first shared inventory
        bool modified = false;

        foreach (ItemCount itCo in costList.ItemCountList())
        {
            if (itCo.itemType == ItemType.Gold)
            {
                continue;
            }
            // Filter, utility, research and upgrade items are not physical stock, so they are
            // never deposited.
            if (Item.IsFilter(itCo.itemType) || Item.IsUtility(itCo.itemType) || Item.IsResearch(itCo.itemType) || Item.IsUpgrade(itCo.itemType))
            {
                continue;
            }
            {
                // With no display base, non-gold items are dropped. modified still becomes true,
                // so the shared totals are recalculated anyway.
                if (null != baseToDisplay)
                {
                    baseToDisplay.inventory.AddItem(itCo.itemType, itCo.count);
                }
            }
            modified = true;
        }
        if (modified)
        {
            if (null != baseToDisplay)
            {
                baseToDisplay.OnInventoryChanged();
            }
            // The recalculation is deferred to the next Update, so several refunds in one frame
            // cost a single rebuild.
            isSharedInventoryStale = true;
        }
    }

    /// <summary>
    /// Takes a cost list out of shared stock. Gold comes from the player inventory. Every other
    /// item is drained from the shared-inventory buildings in the order BuildingManager returns
    /// them.
    /// </summary>
    public void SubtractFromShared( ItemList costList)
    {
        // custom methods that resolve historical flag schisms with deposit gold (e.g. to base, not player)
        int goldNeeded = costList.Count(ItemType.Gold);
        if (goldNeeded > 0)
        {
            ModifyPlayerResource(ItemType.Gold, -goldNeeded);
        }

        List<ItemCount> costItemsNeeded = new List<ItemCount>();
        List<ItemCount> removeItemsFound = new List<ItemCount>();
        bool needsSomething = false;
        foreach (ItemCount itCo in costList.ItemCountList())
        {
            // Population size is a cap checked by CanPlayerAfford, not a consumable, so nothing is
            // removed for it.
            if (itCo.itemType == ItemType.Gold || itCo.itemType == ItemType.UtilityPopulationSize)
            {
                continue;
            }
            needsSomething = true;
            costItemsNeeded.Add(itCo);
        }
        // A cost made only of gold or population has nothing to pull from buildings, so the
        // building scan and the stale flag are skipped.
        if( !needsSomething)
        {
            return;
        }
        List<Building> modifiedBuildings = new List<Building>();

        List<Building> buildingsWithCommon = BuildingManager.Instance.buildings.GetAllItems();
        if (null != buildingsWithCommon)
        {
            foreach (Building b in buildingsWithCommon)
            {
                if (!b.inventory.usesSharedInventory)
                {
                    continue;
                }
                foreach (ItemCount needed in costItemsNeeded)
                {
                    if (needed.count == 0)
                    {
                        continue;
                    }
                    // Takes as much as this building holds, up to the amount needed. Example: need
                    // 10 wood and the building holds 4, so 4 are removed.
                    int removedCount = Mathf.Min(needed.count, b.inventory.Count(needed.itemType));
                    if (removedCount > 0)
                    {
                        b.inventory.RemoveItem(needed.itemType, removedCount);
                        removeItemsFound.Add(new ItemCount(needed.itemType, removedCount));
                    }
                }
                if (removeItemsFound.Count > 0)
                {
                    foreach (ItemCount used in removeItemsFound)
                    {
                        // The need falls by what this building gave; a need met drops to 0.
                        int i = costItemsNeeded.FindIndex(c => c.itemType == used.itemType);
                        costItemsNeeded[i] = new ItemCount(used.itemType, costItemsNeeded[i].count - used.count);
                    }
                    removeItemsFound.Clear();
                    if (!modifiedBuildings.Contains(b))
                    {
                        modifiedBuildings.Add(b);
                    }
                }
            }
        }
        // Inventory change callbacks are sent once per building, after all removals are done.
        foreach (Building b in modifiedBuildings)
        {
            b.OnInventoryChanged();
        }
        isSharedInventoryStale = true;
    }

    /// <summary>
    /// Rebuilds the shared totals from scratch. It adds up every building flagged
    /// usesSharedInventory and then the player's gold. It clears the stale flag and refreshes the
    /// UI that depends on the totals.
    /// </summary>
    public void RecalcSharedInventory()
    {
        sharedInventory.Clear();

        List<Building> allBuildings = BuildingManager.Instance.buildings.GetAllItems();
        if( null != allBuildings)
        {
            foreach( Building b in allBuildings)
            {
                if( b.inventory.usesSharedInventory)
                {
                    sharedInventory.AddList( b.inventory.itemList.ItemCountList());
                }
            }
        }

        // Gold lives only in the player inventory, so it is added separately here and not counted
        // from buildings.
        sharedInventory.AddItem( ItemType.Gold, _playerInventory.Count( ItemType.Gold));
        
        Menu.Instance.inventoryPanel.isStale = true;
        isSharedInventoryStale = false;
        // Tutorial hooks are held back during loading so a restored inventory does not count as
        // player progress.
        if( !isLoading)
        {
            tutorialManager.OnSharedInventoryChanged();
        }

        if ( null != baseToDisplay)
        {
            baseToDisplay.TestAlertState();
        }
    }

    /// <summary>
    /// Reads the player inventory directly, not the shared totals, so it is current even when
    /// isSharedInventoryStale is set.
    /// </summary>
    public int playerGold
    {
        get { return _playerInventory.Count( ItemType.Gold); }
    }

    /// <summary>
    /// Adds items when count is positive and removes them when negative. Research items go one unit
    /// at a time into researchInventory and return early, before the inventory UI refresh at the
    /// end.
    /// </summary>
    public void ModifyPlayerResource( ItemType type, int count)
    {
        if( count == 0)
        {
            return;
        }
        if( Item.IsResearch( type))
        {
            // In flexible research, generic knowledge goes to whatever research is active. Points
            // left over when no research is active are dropped.
            if( useGenericFlexibleResearch && type == ItemType.KnowledgeCommon)
            {
                while( count > 0)
                {
                    if( activeResearchType == ItemType.None)
                    {
                        break;
                    }
                    count--;
                    // Units are added one at a time so completion is caught on the exact unit that
                    // finishes the research. OnResearchCompleted then picks the next research, so
                    // any points left over flow into it.
                    researchInventory.AddItem( activeResearchType, 1);
                    
                    Menu.Instance.OnResearchAdded();
                    if( Research.IsCompleted( activeResearchType))
                    {
                        OnResearchCompleted( activeResearchType);
                    }
                }
            }
            else
            {
                while( count > 0)
                {
                    // Points for research that is already completed are discarded.
                    if( !Research.IsCompleted( type))
                    {
                        count--;
                        researchInventory.AddItem( type, 1);
                        Menu.Instance.OnResearchAdded();
                        if( Research.IsCompleted( type))
                        {
                            OnResearchCompleted( type);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return;
        }
        else
        {
            if( count > 0)
            {
                // should this check relevant inventories instead - perhaps only relevant for SUPPLY items?
                PlayerInventory.AddItem( type, count);
                // Gaining items may make a building recipe that depends on external stock
                // runnable, so the activation check runs only on gains.
                BuildingManager.Instance.CheckForExternalRecipeActivation();
            }
            else if( count < 0)
            {
                PlayerInventory.RemoveItem( type, -count);
            }
        }

        Menu.Instance.inventoryPanel.isStale = true;
        Menu.Instance.OnMainInventoryChanged();
        // The base level panel is refreshed only when the changed item is an input of the
        // displayed recipe.
        if( recipeToDisplay != null && recipeToDisplay.uniqueInputs.Contains( type))
        {
            Menu.Instance.baseLevelPanel.UpdateProgress();
        }
    }

    /// <summary>
    /// Always clears the displayed recipe. This is called after building creation and after loads.
    /// </summary>
    public void LoadDisplayRecipe()
    {
        recipeToDisplay = null;
    }

    public void LoadDefault()
    {
        // Clears the old map before loading, so a failed load leaves an empty map and the welcome
        // message.
        ClearMap();

        string gameToLoad = PlayerPrefs.GetString( "LastSavedGame");
        Debug.Log( "Loading default " + gameToLoad);
        // isLoading stays true through GameSaveFile.Load. It is set false in OnGameObjectsLoaded
        // on the success path. On failure nothing here resets it.
        isLoading = true;
        LoadResult loadResult = TryLoad( gameToLoad);
        if( loadResult != LoadResult.OK)
        {
            Menu.Instance.modalMessagePanel.ShowOKMessage( TextDisplay.LabelForLoadResult( loadResult), MenuFunction.Welcome);
        }
    }

	/// <summary>
	/// Rebuilds terrain, then moves every item source onto the new entity height of its column.
	/// </summary>
	public void RebuildTerrain()
    {
        BlockManager.Instance.BuildMapWithCurrentParameters();
        // After triggers have been set up, reposition/hide relevant item sources
        List<ItemSource> items = BuildingManager.Instance.itemSources;
        foreach (ItemSource itSt in items)
        {
            TerrainColumn c = BlockManager.Instance.GetTerrain(itSt.block.Position);
            itSt.transform.position = new Vector3(itSt.transform.position.x, c.entityHeight, itSt.transform.position.z);
            if (itSt.item == ItemType.Wood)
            {
                // Wood sources are hidden when the first corner of their column is below zero and
                // shown again when it is at or above zero.
                itSt.gameObject.SetActive(c.globalCorners[0] >= 0f);
            }
        }
	}

    public void ShowCreateScreen()
    {
        // The water plane is created lazily and reused. OnGameObjectsLoaded hides it again.
        if( null == waterPlane)
        {
            // The 0.5 offset on x and z lines the plane up with the block grid at sea level.
            waterPlane = Instantiate( PrefabManager.Instance.waterPlanePrefab, new Vector3( 0.5f, BlockManager.seaLevel, 0.5f), Quaternion.identity);
        }
        waterPlane.gameObject.SetActive( true);
        Menu.Instance.createGameMenu.ShowInitial();
        CameraManager.Instance.welcomeAnimation.targetState = false;
        instance.gameState = GameState.MapEditor;
    }

    public void CreateDummyMap()
    {
        if( null == waterPlane)
        {
            waterPlane = Instantiate( PrefabManager.Instance.waterPlanePrefab, new Vector3( 0.5f, BlockManager.seaLevel, 0.5f), Quaternion.identity);
        }
        waterPlane.gameObject.SetActive( true);
        MapSizeType mapSize = MapSizeType.Medium;
        // The preview map has no base region or flattened origin.
        BlockManager.Instance.generateMapWithBaseRegion = false;
        BlockManager.Instance.flattenOrigin = false;
        BlockManager.Instance.GenerateRandomMap( BiomeType.PlainsRivers, mapSize);
        BlockManager.Instance.AddTerrainEntities();
    }

    /// <summary>
    /// Turns the edited map into a live game. Steps run in this order: reset per-game state, then
    /// terrain entities and water, then meshes, then reveal triggers, then the base, then hotbars,
    /// then the shared post-load setup.
    /// </summary>
    public void FinalizeMapAndBeginGame()
    {
        // Held true until OnGameObjectsLoaded, so the tutorial hooks fired by creating the
        // starting base are suppressed.
        isLoading = true;
        // create tutorial manager

        tutorialManager = new TutorialManager();

        activeResearchType = ItemType.None;
        teleportations = 0;
        allowTerrainPurchases = true;
        TerrainManager.Instance.chunksPurchased = 0;

        mapCreateVersion = StartupManager.GameVersionFloat;

        Crafting.InitializeForGame();

        // Custom and empty biomes get no generated terrain entities.
        if( BlockManager.Instance.currentBiome != BiomeType.Custom && BlockManager.Instance.currentBiome != BiomeType.Empty)
        {
            BlockManager.Instance.AddTerrainEntities();
        }

        BlockManager.Instance.AddTerrainWater();
        // Water is added before the metadata and meshes are calculated so they include it.
        BlockManager.Instance.CalculateAllMetadataAndMeshes();

        // add invisible terrain reveal triggers from blocks missing terrain-colliders for chunking and purchasing
        TerrainManager.Instance.CreateRevealTriggersForMissingTerrain();


        if (BlockManager.Instance.generateMapWithBaseRegion)
        {
            // Placing the base goes through the normal creation path, which also spawns workers
            // and the starting resources.
            BlockManager.Instance.CreateBuildingFromCursor(BuildingType.Base, BlockManager.Instance.baseOrigin, 0);
        }

        InitDefaultHotbar();

        // Shown here regardless of the base check inside InitDefaultHotbar.
        Menu.Instance.hotbarPanel.Show();
        OnGameObjectsLoaded();
    }

    /// <summary>
    /// Appends the four default hotbars and numbers them from 1. It appends rather than replaces,
    /// so callers must clear hotbarConfigRecords first; ClearGameState does this.
    /// </summary>
    public void InitDefaultHotbar()
    {
        hotbarConfigRecords.Add(new HotbarConfigRecord(new object[] {ItemType.Worker, StructureType.FootPath, StructureType.Chute, BuildingType.Lodge, BuildingType.LumberMill, BuildingType.Market, BuildingType.Barn, CursorTool.BlockUp}));
        hotbarConfigRecords.Add(new HotbarConfigRecord(new object[] {BuildingType.Farm, BuildingType.GrainMill, BuildingType.Forester, BuildingType.LumberMill, BuildingType.Pasture, BuildingType.Workshop, BuildingType.Barn, BuildingType.Silo}));
        hotbarConfigRecords.Add(new HotbarConfigRecord(new object[] {StructureType.FootPath, StructureType.Chute, StructureType.Road, StructureType.ConveyorBeltCloth, StructureType.SupportHalf, StructureType.HalfSupportRamp, StructureType.SupportWalkable, StructureType.WoodBridge}));

        hotbarConfigRecords.Add(new HotbarConfigRecord(new object[] { StructureType.ManaPipe, BuildingType.Crusher, BuildingType.EnchantedForge, BuildingType.Extractor, BuildingType.Diffuser, BuildingType.Recharger}));

        for( int i=0; i < hotbarConfigRecords.Count; i++)
        {
            // Slots are 1-based. Example: the fourth record gets slot 4.
            hotbarConfigRecords[i].assignedSlot = i + 1;
        }
        Menu.Instance.hotbarPanel.LoadConfigRecord(hotbarConfigRecords[0]);
        // Only show hotbar once a base exists
        if( BuildingManager.Instance.NumBuildingsOfType( BuildingType.Base) > 0)
        {
            Menu.Instance.hotbarPanel.Show();
        }
    }

    public void OnCraftedAgent( ItemType unitType)
    {
        CalculatePopulation();
        // Happiness is recalculated on agent changes only when happiness follows the worker count.
        // Otherwise it waits for the next CalculatePopulationMetadata.
        if( happinessTracksWorkerCount)
        {
            CalculateHappiness();   
        }
        tutorialManager.TestNewUnlocks();
        if(!Instance.isLoading)
        {
            Instance.tutorialManager.OnSpawnedAgent(unitType);
        }
    }

    public void OnRemoveAgent( ItemAgent agent)
    {
        CalculatePopulation();

        if( happinessTracksWorkerCount)
        {
            CalculateHappiness();   
        }
    }

    public void OnCompletedTeleportation()
    {
        teleportations++;
        Menu.Instance.victoryPanel.Show();
        isSaveFileStale = true;
    }
    
    public void OnPlayerUpgradedBuilding( Building b, Recipe upgradeRecipe)
    {
        CalculatePopulationMetadata();
            
        Menu.Instance.inventoryPanel.isStale = true;
        Menu.Instance.selectionPanel.Refresh();
        tutorialManager.TestNewUnlocks();

        isSaveFileStale = true;

        if( !isLoading)
        {
            tutorialManager.OnUpgradedBuilding(b.type);
        }

    }

    /// <summary>
    /// Handles a newly placed building. A base becomes the display base, gets up to four workers
    /// and receives the starting resources. Population, happiness and UI are then recalculated for
    /// any building.
    /// </summary>
    public void OnPlayerCreatedBuilding( Building b)
    {
        isSaveFileStale = true;
        
        if( b.type == BuildingType.Base) // init agents for placed base - previously this was in Building.Finish()
        { 
            Instance.SetDisplayBase( b);
            
            GridPos originPosition = b.block.Position;           
            // One worker per side of the base, for directions 0 to 3 of Offset.
            for( int i=0; i < 4; i++)
            {
                GridPos onSideOfBase = originPosition.Offset( i);
                // Offset is applied twice, so each worker is placed two tiles out in that
                // direction, past the tile beside the base.
                GridPos stackedWorker = onSideOfBase.Offset( i);
                
                NavData dataSpot = NavManager.Instance.GetData( stackedWorker);
                if( null != dataSpot)
                {
                    AgentManager.Instance.CreateAgent( ItemType.Worker, dataSpot);
                }
                else
                {
                    // If the spot has no navigation data, the worker's build cost is refunded to
                    // shared stock instead of spawning it.
                    Instance.AddToShared(Crafting.CostForBuildItem(ItemType.Worker));
                }
            }

            LoadStartingResources();
        }

        if( !isLoading)
        {
            tutorialManager.OnCreatedBuilding( b.type);
        }

        // Runs after the base is set and its workers are spawned, so population counts include
        // them.
        CalculatePopulationMetadata();
        
        if( Building.IsHouse( b.type) || b.type == BuildingType.Base)
        {
            Menu.Instance.inventoryPanel.isStale = true;
            Menu.Instance.buildActionPanel.isStale = true;

            Menu.Instance.baseLevelPanel.UpdateProgress();
        }
        tutorialManager.TestNewUnlocks();
        LoadDisplayRecipe();

        if( b.type == BuildingType.Base)
        {
            Menu.Instance.buildActionPanel.OnSelectPressed();
        }
        
        CustomCursor.Instance.forceTargetRefresh = true;
    }

    public void OnPlayerRemovedBuilding( Building b)
    {
        CalculatePopulationMetadata();
                
        Menu.Instance.inventoryPanel.isStale = true;
    }

    public void CalculateHappiness()
    {
        happinessProvided = 0;
        happinessRequired = 0;
        
        // Only Lodge buildings count here. Each one is cast to House, so every Lodge must be a
        // House.
        List<Building> houses = BuildingManager.Instance.buildings.GetList( BuildingType.Lodge);
        if( null != houses)
        {
            for( int i=0; i < houses.Count; i++)
            {
                House h = (House) houses[i];
                happinessProvided += h.currentHappinessProvided;
                // Each lodge requires one plus its upgrade level. Example: a lodge at level 2
                // requires 3.
                happinessRequired += 1 + h.upgradeLevel;
            }
        }

        // Under the older model, going over the population cap cancels all happiness, and negative
        // happiness is floored at zero. The simple consumption model keeps negative values.
        if( !useSimpleConsumption)
        {
            if( populationCurrent > populationMax)
            {
                happinessProvided = 0;
            }

            if( happinessProvided < 0)
            {
                happinessProvided = 0;
            }
        }

        CalculateHappinessRatio();

        Menu.Instance.inventoryPanel.isStale = true;
        
    }

    /// <summary>
    /// Population is made up of three parts. Each agent adds the population cost of its recipe.
    /// Each active building adds its assigned workers. Each rail cart adds the population cost of
    /// its recipe.
    /// </summary>
    void CalculatePopulation()
    {
        populationCurrent = 0;
        buildingPopulation = 0;

        foreach( ItemAgent ia in AgentManager.Instance.agents)
        {
            // The per-agent population comes from its build recipe, so changing a recipe's
            // population cost changes existing counts too.
            populationCurrent += Crafting.CostForBuildItem( ia.type).Count( ItemType.UtilityPopulationSize);
        }
        
        var allBuildings = BuildingManager.Instance.buildings.GetAllItems();
        if( null != allBuildings)
        {
            foreach( Building b in allBuildings)
            {
                // Workers assigned to inactive buildings do not count toward population.
                if( !b.isInactive)
                {
                    buildingPopulation += b.workersAssigned;
                }
            }
        }
        populationCurrent += buildingPopulation;
        
        foreach( ItemConveyor ic in AgentManager.Instance.conveyors)
        {
            if( ic.type == ItemType.RailCart)
            {
                populationCurrent += Crafting.CostForBuildItem( ic.type).Count( ItemType.UtilityPopulationSize);
            }
        }

        Menu.Instance.inventoryPanel.isStale = true;

    }

    public void CalculateHappinessRatio()
    {
        if( useSimpleConsumption)
        {
            // Simple model: each happiness point adds 1% production. Going over the cap takes off
            // 25%. The total is never below -50%. Example: 30 points while over the cap gives 0.30
            // - 0.25 = 0.05.
            happinessProductionMultiplier = happinessProvided * .01f;
            
            if( populationCurrent > populationMax)
            {
                happinessProductionMultiplier -= .25f;
            }

            if( happinessProductionMultiplier <= -.50f)
            {
                happinessProductionMultiplier = -.50f;
            }

            // With no lodges the ratio is 0, which gives a neutral rating of 0.
            if( happinessRequired == 0)
            {
                happinessRatio = 0f;
            }
            else
            {
                happinessRatio = (float) happinessProvided / happinessRequired;
            }
            
            // The bands are: -2 at or below -0.5, -1 below 0, 0 below 0.25, +1 below 0.75, and +2
            // otherwise.
            if( happinessRatio <= -.50f)
            {
                happinessRating = -2;
            }
            else if( happinessRatio < 0f)
            {
                happinessRating = -1;
            }
            else if( happinessRatio < 0.25f)
            {
                happinessRating = 0;
            }
            else if( happinessRatio < 0.75f)
            {
                happinessRating = +1;
            }
            else
            {
                happinessRating = + 2;
            }

            Menu.Instance.inventoryPanel.isStale = true;
            return;
        }

        // Older model: over the cap the ratio is forced to 0. With no lodges the ratio is treated
        // as full, which is 1.
        if( populationCurrent > populationMax)
        {
            happinessRatio = 0f;
        }
        else if( happinessRequired == 0)
        {
            happinessRatio = 1f;
        }
        else
        {
            happinessRatio = (float) happinessProvided / happinessRequired;
        }
        // ratio calc #1

        // because you want it to be more obvious if agents are happy or unhappy, use a baseline of two moods
        // basic happy is 0.5 rating
        // basic unhappy is -0.5 rating

        // determine converted ratings of zero ot one instead of happy/unhappy rough figures
        // contentment is a bucket made from happinessRequired
        // then test for overall perfect fill
        happinessRating = Mathf.FloorToInt( happinessRatio / 0.2f) - 2;
        // convert this rating into an increase or decrease in MANA production
        // such that full contentment is a 25% raise in MANA
        // adjustments 1-3 for MANA are dropping 25%, 10% or 0% of production bonuses
        // for now, the bottom is -25% only - below that, happiness totally meaningless
        if( happinessRating <= -2)
        {
            happinessProductionMultiplier = -0.25f;
        }
        else if( happinessRating == -1)
        {
            happinessProductionMultiplier = -0.10f;
        }
        else if( happinessRating == 0)
        {
            happinessProductionMultiplier = 0f;
        }
        else if( happinessRating == 1)
        {
            happinessProductionMultiplier = 0.10f;
        }
        else
        {
            happinessProductionMultiplier = 0.25f;
        }

        Menu.Instance.inventoryPanel.isStale = true;
    }

    /// <summary>
    /// The house allowance comes from the base level. No base, or a negative level, gives 0. A
    /// level beyond the table gives -1, which readers must treat as "no integer limit".
    /// </summary>
    public void CalcHouseMax()
    {
        if( null == baseToDisplay || baseToDisplay.upgradeLevel < 0)
        {
            houseMax = 0;
        }
        else if( baseToDisplay.upgradeLevel >= Data.Instance.houseMaxPerBaseLevel.Length)
        {
            houseMax = -1; // rare scenario: present, at max level, can't set to an integer
        }
        else
        {
            houseMax = Data.Instance.houseMaxPerBaseLevel[ baseToDisplay.upgradeLevel];
        }
    }

    public void CalcHouseCurrent()
    {
        houseCurrent = BuildingManager.Instance.NumBuildingsOfType( BuildingType.Lodge);
    }

    public void CalcPopulationMax()
    {
        // check buildings for housing
        populationMax = Data.BaselineWorkerCapacity;
        var houses = BuildingManager.Instance.buildings.GetList( BuildingType.Lodge);
        if( null != houses)
        {
            for( int i=0; i < houses.Count; i++)
            {
                House h = (House) houses[i];
                populationMax += h.CalcCapacity();
            }
        }
    }

    /// <summary>
    /// Checks each cached input against its source and returns the first shortfall found. Gold and
    /// population always check player and shared figures. Agent and upgrade inputs check shared
    /// stock when their common-inventory flags are on. With no building target, inputs check shared
    /// stock. Otherwise they check the target building's inventory.
    /// </summary>
    public static CraftResult CanAfford( Recipe r, BehaviorTarget b)
    {
        foreach( ItemCount itCo in r.cachedInput)
        {
            if( itCo.itemType == ItemType.Gold)
            {
                if( !CanPlayerAfford( itCo))
                {
                    return CraftResult.NotEnoughGold;
                }
            }
            else if( itCo.itemType == ItemType.UtilityPopulationSize)
            {
                if( !CanPlayerAfford( itCo))
                {
                    return CraftResult.NotEnoughHouses;
                }
            }
            // should this be "if using shared storage flag is on"
            else if( r.category == RecipeCategory.Upgrade && allUpgradesUseCommonInventory)
            {
                if( !CanPlayerAfford( itCo))
                {
                    return CraftResult.MissingPlayerItems;
                }
            }
            else if( r.category == RecipeCategory.Agent && allAgentsUseCommonInventory)
            {
                if( !CanPlayerAfford( itCo))
                {
                    return CraftResult.MissingPlayerItems;
                }
            }
            else if( null == b)
            {
                if( !CanPlayerAfford( itCo))
                {
                    return CraftResult.MissingPlayerItems;
                }
            }
            else if( !b.inventory.CanAfford( itCo))
            {
                return CraftResult.MissingBuildingItems;
            }
        }
        return CraftResult.Valid;
    }

    public static bool CanPlayerAfford( ItemList cost)
    {
        // Creative mode skips every cost check. SpendRecipe skips spending the same way, so both
        // must stay in step.
        if( instance.creativeMode)
        {
            return true;
        }
        foreach( ItemCount itCo in cost.ItemCountList())
        {
            if( !CanPlayerAfford( itCo))
            {
                return false;
            }
        }
        return true;
    }

    public static bool CanPlayerAfford( ItemCount itemCount)
    {
        if( instance.creativeMode)
        {
            return true;
        }
        if( itemCount.itemType == ItemType.Gold)
        {
            return instance.playerGold >= itemCount.count;
        }
        if( itemCount.itemType == ItemType.UtilityPopulationSize) // population cap
        {
            // Population is a cap: the new total must stay at or below the maximum. Example: 18
            // current plus a cost of 2 against a maximum of 20 passes.
            return Instance.populationCurrent + itemCount.count <= Instance.populationMax;
        }
        if( useSharedStorageInventory)
        {
            // Reads the cached shared totals, which can lag a frame behind while
            // isSharedInventoryStale is set.
            return Instance.sharedInventory.CountFilter(itemCount.itemType) >= itemCount.count;
        }
        return PlayerInventory.CountFilter( itemCount.itemType) >= itemCount.count;
    }

    /// <summary>
    /// Pays a recipe's inputs, choosing the same source rules as CanAfford. Population inputs are
    /// never spent.
    /// </summary>
    public static void SpendRecipe( Recipe recipe, BehaviorTarget sourceInventoryTarget)
    {
        if( instance.creativeMode)
        {
            return;
        }
        // With no source target, everything comes from shared stock.
        if( null == sourceInventoryTarget)
        {
            Instance.SubtractFromShared(recipe.inputs);
            return;
        }
        if( recipe.category == RecipeCategory.Agent && allAgentsUseCommonInventory)
        {
            Instance.SubtractFromShared( recipe.inputs);
        }
        else if (recipe.category == RecipeCategory.Upgrade && allUpgradesUseCommonInventory)
        {
            Instance.SubtractFromShared( recipe.inputs);
        }
        else
        {
            // Building-sourced recipes pay gold from the player and every other input from the
            // target building's own inventory.
            foreach (ItemCount itCo in recipe.cachedInput)
            {
                if (itCo.itemType == ItemType.Gold)
                {
                    instance.ModifyPlayerResource( ItemType.Gold, -itCo.count);
                }
                else if( itCo.itemType == ItemType.UtilityPopulationSize)
                {
                    continue;    
                }
                else
                {
                    sourceInventoryTarget.inventory.RemoveItem( itCo.itemType, itCo.count);
                }
            }
        }
    }

    /// <summary>
    /// Tears down the managers, the menu and the game state in this order, and forgets the current
    /// file name so the next TryLoad records a new one.
    /// </summary>
    public static void ClearMap()
    {
        BlockManager.Instance.ClearGridData();
        BuildingManager.Instance.ClearAll();
        AgentManager.Instance.ClearAll();
        NavManager.Instance.ClearAll();

        Menu.Instance.Clear();
        Instance.ClearGameState();
        Instance.currentFileName = null;
        TimeManager.isManuallyPaused = false;
        
        instance.isMapDisplayed = false;
    }

    public void SetDisplayBase( Building b)
    {
        baseToDisplay = b;
    }

    public void ClearGameState()
    {
        hotbarConfigRecords.Clear();
        // Clears hotbars first, so InitDefaultHotbar starts from an empty list.
        SetDisplayBase( null);
        baseToDisplay = null;
        populationMax = 0;
        populationCurrent = 0;
        happinessProvided = 0;
        happinessRequired = 0;
        
        teleportations = 0;
        allowTerrainPurchases = true;
        TerrainManager.Instance.chunksPurchased = 0;

        if( tutorialManager != null)
        {
            tutorialManager.Reset();
        }
        
        // Assumes the player inventory exists, as created when usePlayerInventory is on.
        _playerInventory.Clear();
        researchInventory.Clear();
            
        sharedInventory.Clear();

        powerNetworks.Clear();
    }

    /// <summary>
    /// Loads the save and records it as the last saved game whatever the result. That includes
    /// failed loads, so LoadDefault retries the same name next time.
    /// </summary>
    public static LoadResult TryLoad( string fileName)
    {       
        instance.loadErrorMessage = null;
        LoadResult result = GameSaveFile.Load( fileName);
        
        if( instance.currentFileName == null)
        {
            instance.currentFileName = fileName;
        }
        PlayerPrefs.SetString( "LastSavedGame", instance.currentFileName);
        Debug.Log( "Setting last saved as: " + instance.currentFileName);
        return result;
    }

    public void LoadStartingGold()
    {
    }

    /// <summary>
    /// Starting gold goes to the player. Other starting items go to the display base and are lost
    /// if there is none. The shared totals are rebuilt at once rather than flagged.
    /// </summary>
    public void LoadStartingResources()
    {
        ItemList stScStart = Instance.StartingResources();
        foreach( ItemCount itCo in stScStart.ItemCountList())
        {
            if( itCo.itemType == ItemType.Gold)
            {
                PlayerInventory.AddItem( itCo.itemType, itCo.count);
            }
            else if( null != baseToDisplay)
            {
                baseToDisplay.inventory.AddItem( itCo.itemType, itCo.count);                
            }
        }
        RecalcSharedInventory();
    }

    public ItemList StartingResources()
    {
        // New games start with 10 wood and 50 gold.
        ItemList itLiA = new ItemList();
        itLiA.AddItem( ItemType.Wood, 10);
        itLiA.AddItem( ItemType.Gold, 50);
        return itLiA;
    }

    /// <summary>
    /// Stops every school that is still producing research which is now complete, announces the
    /// completion, then moves on to the next research.
    /// </summary>
    private void OnResearchCompleted(ItemType type)
    {
        var schools = BuildingManager.Instance.buildings.GetList( BuildingType.School);
        if( null != schools)
        {
            foreach( Building b in schools)
            {
                if( null != b.currentlyProducingRecipe && b.currentlyProducingRecipe.category == RecipeCategory.Research)
                {
                    if( Research.IsCompleted( b.currentlyProducingRecipe.outputs[0].itemType))
                    {
                        b.StopProduction();
                    }
                }
            }
        }

        RecipeType recType = Research.ResearchTypeForKnowledgeItem( type);
        Notification notification = new Notification( TextDisplay.ResearchCompletionMessage( recType), IconManager.SpriteForItem( type), 4f);
        Menu.Instance.notificationPanel.PlayOrQueueNotification( notification);
        
        tutorialManager.TestNewUnlocks();
        SelectNextResearch();
        if( Menu.Instance.researchPanel.IsVisible())
        {
            Menu.Instance.researchPanel.Refresh();
        }
        tutorialManager.OnResearchCompleted( type);
    }

    /// <summary>
    /// Order matters. The house and population caps are set before the current population, and
    /// happiness is calculated after both, because happiness reads the over-cap comparison.
    /// Building bonus rates come last because they read happiness.
    /// </summary>
    public void CalculatePopulationMetadata()
    {
        if( null == baseToDisplay)
        {
            baseLevel = 0;  
        }
        else
        {
            baseLevel = baseToDisplay.upgradeLevel;
        }

        CalcHouseMax();
        CalcHouseCurrent();
        CalcPopulationMax();
        CalculatePopulation();
        // in pre-happiness tattered may, instead, be the consequence of having too mnay agents
        CalculateHappiness();

        var allBuildings = BuildingManager.Instance.buildings.GetAllItems();
        if( null != allBuildings)
        {
            foreach( Building b in allBuildings)
            {
                b.RecalcBonusProductionRate();
            }
        }
    }

    /// <summary>
    /// Shared finish step for new games and loads. It recalculates figures, refreshes the UI and
    /// tutorial, clears isLoading and enters play.
    /// </summary>
    public void OnGameObjectsLoaded()
    {
        if( null != waterPlane)
        {
            waterPlane.gameObject.SetActive( false);
        }
        CalculatePopulationMetadata();
        
        Menu.Instance.inventoryPanel.isStale = true;
        Menu.Instance.buildActionPanel.isStale = true;
        
        LoadDisplayRecipe();
        Menu.Instance.baseLevelPanel.UpdateProgress();
        tutorialManager.LoadCurrentLockedState();
        
        foreach( Building b in BuildingManager.Instance.buildings.GetAllItems())
        {
            b.TestAlertState();
        }
        // After a load, picks a flexible research track when none is active.
        if( useGenericFlexibleResearch && activeResearchType == ItemType.None)
        {
            SelectNextResearch();
        }
        // if single inventory, resolve multiple storages?
        if( useSharedStorageInventory)
        {   
            // cache and clear gold count
            int goldCount = _playerInventory.Count( ItemType.Gold);
            _playerInventory.Clear();
            _playerInventory.AddItem( ItemType.Gold, goldCount);
            RecalcSharedInventory();
        }
        // Loading ends only after the recalculations above, so their tutorial hooks stay
        // suppressed.
        isLoading = false;
        gameState = GameState.InGame;
        CameraManager.Instance.welcomeAnimation.JumpToState( false);
        Menu.DisplayPause( TimeManager.isPaused);
        // do this last so the format of the camera is resolved if using different rig setups
        CustomCursor.Instance.Initialize();
        tutorialManager.AssessFlagsFromGameState();
        // The tutorial is checked again 2 seconds of menu time later, from Update.
        tutorialAssessCountdown = 2f;
        tutorialManager.AssessActionButtons();
    }

    /// <summary>
    /// Picks the first unlocked, enabled and incomplete research, in the order ResearchRecipes
    /// returns. With nothing left, or outside flexible mode, there is no active research.
    /// </summary>
    public void SelectNextResearch()
    {
        if( !useGenericFlexibleResearch)
        {
            activeResearchType = ItemType.None;
            return;
        }
        var allResearch = Research.ResearchRecipes();
        foreach( RecipeType rt in allResearch)
        {
            if( Data.IsResearchEnabled(rt) && Research.IsRecipeUnlocked( rt) && !Research.IsCompleted( rt))
            {
                activeResearchType = Research.ResearchResultFromRecipe( rt);
                return;
            }
        }
        activeResearchType = ItemType.None;
    }

    /// <summary>
    /// Experience needed for town levels 1 to 10. Any other level returns 1.
    /// </summary>
    public static int ExpForTownLevel(int level)
    {
        switch( level)
        {
            case 1: return 20;
            case 2: return 50;
            case 3: return 120;
            case 4: return 200;
            case 5: return 400;
            case 6: return 1000;
            case 7: return 2500;
            case 8: return 5000;
            case 9: return 10000;
            case 10: return 25000;
        }
        return 1;
    }

    /// <summary>
    /// Power consumers on any steam network request 100. All other consumers request 50.
    /// </summary>
    public void FinalizePowerNetworks()
    {
        // post-network, set all buildings to a 100% request
        foreach( Building b in BuildingManager.Instance.buildings.GetAllItems())
        {
            if( null != b.powerConsumer)
            {
                bool usesSteam = false;
                foreach( PowerNetwork pn in b.powerConsumer.parentNetworks)
                {
                    if( pn.conduitType == StructureType.SteamPipe)
                    {
                        usesSteam = true;
                    }
                }
                if( usesSteam)
                {
                    b.powerConsumer.inputRequested = 100f;
                }
                else
                {
                    b.powerConsumer.inputRequested = 50f;
                }
            }
        }
    }


    public bool HasSharedResourcesForRecipe( RecipeType recipeType)
    {
        Recipe r = Crafting.GetRecipe( recipeType);
        int goldNeeded = r.inputs.Count( ItemType.Gold); 
        int houseNeeded = 0;
        // Only gold is compared. The house term is always zero.
        return instance.playerGold >= goldNeeded + houseNeeded;
    }

    /// <summary>
    /// Calls to these methods are compiled out outside the Unity editor, including the evaluation
    /// of their arguments.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void Log( string s)
    {

    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void Log( string s, bool print)
    {
        if( print)
        {
            Debug.Log( "DEVLOG:" + s);
        }
    }
}
