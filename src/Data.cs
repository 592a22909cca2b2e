/*
 * Builds the game's fixed lookup tables and exposes them through static helpers. The constructor
 * stores itself in a static field, sorts the RecipeType, StructureType, BuildingType and ItemType
 * enum values into lists, and fills each item filter with its matching physical items. It then
 * calls LoadObjectDefs to load structure definitions from Resources and to hard-code building and
 * agent definitions, and finally sets up the house-goods, mine, and terrain-cost tables. Most
 * static methods read through that stored instance, so a Data must be constructed before any of
 * them is called. Other static methods are plain switch tables that map structure or building
 * types to enablement, path type, anchors, layers, categories, and upgrade costs.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Text;

/// <summary>
/// Meant to be created once: the lists and dictionaries are instance fields, but callers reach them
/// through the static instance, and mineOutputProbabilities is static and is reassigned on each
/// construction.
/// </summary>
public class Data {

    /// <summary>
    /// Assigned at the top of the constructor. GetBuildingDef, GetStructureDef,
    /// GetStructureMetadata, BuildingsProviding, ItemsInFilter, UnlocksForResearch and
    /// CostForTerrainPurchase all dereference it, so calling them before any Data exists throws
    /// NullReferenceException. Constructing a second Data replaces it.
    /// </summary>
    private static Data instance = null;

    #region Lists

    // Lists of things for looping
    public List<RecipeType> recipeTypes;
    /// <summary>
    /// Holds every StructureType value, None included. The constructor filters None out of
    /// recipeTypes and buildingTypes but not out of this list, so LoadObjectDefs also tries to load
    /// an asset for None.
    /// </summary>
    public List<StructureType> structureTypes;
    /// <summary>
    /// Excludes BuildingType.None, so BuildingsProviding and UnlocksForResearch never report None.
    /// </summary>
    public List<BuildingType> buildingTypes;
    /// <summary>
    /// Active item types that are not filters, utility items, agents, conveyors, research, or
    /// upgrades. Every other list and table derived from item matching is built by scanning this
    /// list.
    /// </summary>
    public List<ItemType> physicalItemTypes;
    /// <summary>
    /// The active filter types. Each one also gets a key in itemFilterMap.
    /// </summary>
    public List<ItemType> itemFilters;
    /// <summary>
    /// Active types for which Item.IsItemAgent or Item.IsConveyor is true, unless Item.IsFilter
    /// claimed them first.
    /// </summary>
    public List<ItemType> workerItemTypes;
    public List<ItemType> elementTypes;
    public List<ItemType> houseGoodTypes;
    /// <summary>
    /// Mixes two kinds of entry: physical items that match FilterNaturalResource, followed by every
    /// filter whose contents include at least one of those items.
    /// </summary>
    public List<ItemType> naturalResources;
    /// <summary>
    /// Indexed directly by the reveal count in CostForTerrainPurchase. It has sixteen entries, so
    /// any count of 15 or more gets the last cost.
    /// </summary>
    private List<ItemCount> terrainPurchaseCosts;

    // (filter) item category id -> list of physical items in the category
    public Dictionary<ItemType, List<ItemType>> goodsCategoryContents;

    #endregion

    #region Dictionaries

    // Structure type -> various metadata
    public Dictionary<StructureType, ScriptableStructureDef> scriptableStructureDefs;
    /// <summary>
    /// Has the same keys as scriptableStructureDefs, because both are filled in the same loop. A
    /// type without a Resources asset is missing from both.
    /// </summary>
    public Dictionary<StructureType, StructureDef> structureDefinitions;

    /// <summary>
    /// Has an entry for every BuildingType value, None included. This differs from buildingTypes,
    /// which skips None.
    /// </summary>
    public Dictionary<BuildingType, BuildingDef> buildingDefinitions;
    /// <summary>
    /// Has four entries: Worker, Wagon, RailCart and Harvester. GetAgentDef returns a fresh default
    /// for any other key.
    /// </summary>
    public Dictionary<ItemType, AgentDefinition> agentDefinitions;

    // Map from filter type -> item types
    public Dictionary<ItemType, List<ItemType>> itemFilterMap;

    #endregion

    #region Chances

    // List of probabilities when generating mines
    public static List<ItemCount> mineOutputProbabilities;

    #endregion

    #region Houses

    /// <summary>
    /// Ten values, set at the end of the constructor.
    /// </summary>
    public int[] houseMaxPerBaseLevel;
    #endregion

    #region Consts
    /// <summary>
    /// The constants in this region are public static fields, not const or readonly, so any code
    /// can change them at runtime.
    /// </summary>
    public static int MaxHotbarNum = 8;

    public static int Disabled = 10000;

    public static int BaselineWorkerCapacity = 4;

    public static int DefaultChunkSize = 64;

    public static int BuildingLayer = 9;

    public static float BuildingAutoOutputFrequency = 0.1f;

    public static float SteamDepletionRate = 0.25f;
    public static float ManaMoveSpeed = 8.0f;
    public static float ManaTransferRate = 4.0f;
    public static float TeleporterProgressPerManaItem = 0.5f;

    /// <summary>
    /// Metal belts run at twice the cloth speed, and magic belts at four times the cloth speed.
    /// </summary>
    public static float ConveyorBeltClothSpeed = 1.0f;
    public static float ConveyorBeltMetalSpeed = 2.0f;
    public static float ConveyorBeltMagicSpeed = 4.0f;

    public static float AirManaDepletionRate = 0.2f;
    public static float EarthManaDepletionRate = 0.2f;

    public static float WaterManaConsumedPerWaterUnit = 0.2f;
    public static float FireManaConsumedPerFuelUnit = 0.1f;

    /// <summary>
    /// Read by ManaProgressGeneratedPerPipeItem. Earth and air items give 0.5 each, twice the 0.25
    /// from fire or water. Any other item gives 1.
    /// </summary>
    public static float FireManaProvidedByPipeItem = 0.25f;
    public static float WaterManaProvidedByPipeItem = 0.25f;
    public static float EarthManaProvidedByPipeItem = 0.5f;
    public static float AirManaProvidedByPipeItem = 0.5f;

    public static int rngMin = 10000;
    public static int rngMax = 80000;

    public static string AutosaveName = "_Autosave";

    public static int MaxChuteSuggestionDistance = 10;

    // Amount of capacity each house provides upon reaching upgrade level 1 - 5
    public static int[] HouseCapacityProvided = new int[] { 2, 4, 7, 10, 14 };

    // Amts of each item consumed per tick by different upgrade levels of house
    public static float[] HouseFoodConsumptionRates = new float[] { 0.003f, 0.004f, 0.0055f, 0.0075f, 0.01f };
    /// <summary>
    /// Index 0 is level 1, as in the capacity array above. Food is consumed at every level. Shelter
    /// starts at level 2, clothing at level 3, medicine at level 4, and luxury only at level 5.
    /// </summary>
    public static float[] HouseShelterConsumptionRates = new float[] { 0.000f, 0.0025f, 0.0035f, 0.005f, 0.008f };
    public static float[] HouseClothingConsumptionRates = new float[] { 0.0f, 0.0f, 0.002f, 0.0035f, 0.006f };
    public static float[] HouseMedicineConsumptionRates = new float[] { 0.000f, 0.000f, 0.000f, 0.0015f, 0.003f };
    public static float[] HouseLuxuryConsumptionRates = new float[] { 0.000f, 0.000f, 0.000f, 0.0000f, 0.002f };

    #endregion
    #region Global
    // Default structure for null cases
    public ScriptableStructureDef defaultStructureDef;
    #endregion

    // Constructor
    public Data() {
        // This must come first. LoadObjectDefs, called later in this constructor, uses the static
        // GetBuildingDef, which reads instance.buildingDefinitions.
        instance = this;

        // A blank ScriptableStructureDef with no backing asset. GetStructureDef returns this same
        // object for every structure type whose asset failed to load.
        defaultStructureDef = ScriptableObject.CreateInstance<ScriptableStructureDef>();

        // Store enum values for iteration
        recipeTypes = new List<RecipeType>();
        // Enum.GetValues yields values in ascending numeric order, so every list built here
        // follows enum order.
        foreach (RecipeType t in System.Enum.GetValues(typeof(RecipeType))) {
            if (t != RecipeType.None) { recipeTypes.Add(t); }
        }

        structureTypes = new List<StructureType>();
        foreach (StructureType t in System.Enum.GetValues(typeof(StructureType))) {
            structureTypes.Add(t);
        }

        buildingTypes = new List<BuildingType>();
        foreach (BuildingType t in System.Enum.GetValues(typeof(BuildingType))) {
            if (t != BuildingType.None) { buildingTypes.Add(t); }
        }

        physicalItemTypes = new List<ItemType>();
        workerItemTypes = new List<ItemType>();
        itemFilters = new List<ItemType>();
        itemFilterMap = new Dictionary<ItemType, List<ItemType>>();
        naturalResources = new List<ItemType>();

        // The if/else chain below sorts each active item into at most one bucket, and the first
        // true test wins. For example, an item that is both a filter and a conveyor goes only into
        // itemFilters. Reordering the tests changes which lists items land in.
        foreach ( ItemType t in System.Enum.GetValues(typeof( ItemType ))) {
            switch(t) {
                // Both None and Invalid are skipped before any Item check is made on them.
                case ItemType.None: continue;
                case ItemType.Invalid: continue;
                default: {
                    // Inactive types end up in no list at all, so no filter, goods category, or
                    // provider search ever sees them.
                    if (Item.IsActive(t)) {
                        if (Item.IsFilter(t)) {
                            itemFilters.Add(t);
                            // Starts each filter with an empty list. The loop after this one fills
                            // it, so every filter key exists even if no physical item matches it.
                            itemFilterMap[t] = new List<ItemType>();
                        } else if (Item.IsUtility(t)) {
                            // The continue applies to the enclosing foreach, not the switch, so
                            // the item is dropped.
                            continue;
                        } else if (Item.IsItemAgent(t) || Item.IsConveyor(t)) {
                            workerItemTypes.Add(t);
                        } else if (Item.IsResearch(t) || Item.IsUpgrade(t)) {
                            continue; // Don't care about research as a transferable item, it's special
                        } else {
                            physicalItemTypes.Add(t);
                            // Only physical items are tested here. Filters join naturalResources
                            // later, based on their contents.
                            if (Item.MatchesFilter(t, ItemType.FilterNaturalResource)) {
                                naturalResources.Add(t);
                            }
                        }
                    }
                    break;
                }
            }
        }

        // Natural resources are listed before this loop runs, so every filter whose physical items
        // include at least one natural resource is itself added to naturalResources. The flag is
        // set only by natural resources in physicalItemTypes that match this filter.
        foreach (var kvp in itemFilterMap) {
            bool noMapCategorySkipped = false;
            foreach (var t in physicalItemTypes) {
                if (Item.MatchesFilter(t, kvp.Key)) {
                    // Each filter's list keeps physicalItemTypes order. An item that matches
                    // several filters appears in each of their lists.
                    kvp.Value.Add(t);
                }
                if (Item.MatchesFilter(t, kvp.Key) && naturalResources.Contains(t)) {
                    noMapCategorySkipped = true;
                }
            }
            if (noMapCategorySkipped) {
                // Adding to naturalResources during this loop is allowed because the loop iterates
                // itemFilterMap. Later filters check only physical items against naturalResources,
                // so filters added here do not affect them.
                naturalResources.Add(kvp.Key);
            }
        }

        // Needs structureTypes, which is filled above, and needs instance, which was set at the
        // start, because its building overrides go through the static GetBuildingDef.
        LoadObjectDefs();

        /*
         * Tables
         */

        elementTypes = new List<ItemType> {
            ItemType.PurifiedFire,
            ItemType.PurifiedWater,
            ItemType.PurifiedEarth,
            ItemType.PurifiedAir
        };

        // These filter types become the keys of goodsCategoryContents below, and the order of this
        // list is the order in which the categories are built.
        houseGoodTypes = new List<ItemType> {
            ItemType.FilterHouseFood,
            ItemType.FilterHouseShelter,
            ItemType.FilterHouseClothing,
            ItemType.FilterHouseMedicine,
            ItemType.FilterHouseLuxury
        };

        // The counts total 110 (40 + 20 + 20 + 10 + 4 × 5) and are not normalized here. Because
        // the field is static, each construction replaces the list.
        mineOutputProbabilities = new List<ItemCount> {
            new ItemCount(ItemType.Stone, 40),
            new ItemCount(ItemType.Coal, 20),
            new ItemCount(ItemType.IronOre, 20),
            new ItemCount(ItemType.Mana, 10),
            new ItemCount(ItemType.GemRed, 5),
            new ItemCount(ItemType.GemYellow, 5),
            new ItemCount(ItemType.GemAqua, 5),
            new ItemCount(ItemType.GemPurple, 5)
        };

        goodsCategoryContents = new Dictionary<ItemType, List<ItemType>>();
        foreach (var category in houseGoodTypes) {
            // Despite its name, this list collects physical items, not categories. It holds every
            // physical item that matches the current house-goods filter.
            List<ItemType> unsortedCategories = new List<ItemType>();

            foreach (ItemType i in physicalItemTypes) {
                if (Item.MatchesFilter(i, category)) {
                    unsortedCategories.Add(i);
                }
            }

            // Sorts each category's items by Item.ConvertedFilterValue for that category. LINQ
            // OrderBy is stable, so items with equal values keep their physicalItemTypes order.
            goodsCategoryContents[category] = unsortedCategories.OrderBy((x) => Item.ConvertedFilterValue(x, category)).ToList();
        }

        // Sixteen entries that rise from 100 to 10000 Gold. Entry n is the cost when n plots have
        // already been revealed.
        terrainPurchaseCosts = new List<ItemCount>();
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 100));
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 200));
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 300));
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 400));
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 500));
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 750));
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 1000));
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 2000));
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 3000));
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 4000));
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 5000));
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 6000));
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 7000));
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 8000));
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 9000));
        terrainPurchaseCosts.Add(new ItemCount(ItemType.Gold, 10000));

        houseMaxPerBaseLevel = new int[] { 4, 8, 12, 16, 20, 25, 30, 40, 50, -1 };
    }

    /// <summary>
    /// Serializes the current structure definitions to GameDefinitionStandard.xml under
    /// Application.dataPath, which is the same path LoadObjectDefs reads from. It needs the
    /// constructor to have run, otherwise structureDefinitions is null and Values throws.
    /// </summary>
    public void WriteGameDefinitionFile() {
        GameDefinitionFile file = new GameDefinitionFile();
        file.structureDefinitions = structureDefinitions.Values.ToList();
        // A fixed marker string written into the file next to the definitions.
        file.test = "test string";
        string filename = "GameDefinitionStandard.xml";
        file.WriteToPath(Path.Combine(Application.dataPath, filename));
    }

    /// <summary>
    /// Returns the most recently constructed Data, or null if none has been created yet.
    /// </summary>
    public static Data Instance {
        get {
            return instance;
        }
    }

    #region Read from Resources, GameDefFile

    /// <summary>
    /// Fills scriptableStructureDefs and structureDefinitions from Resources. It then creates a
    /// BuildingDef for every building type and applies the per-building overrides, and builds the
    /// four agent definitions. Both dictionaries are recreated, so calling this again discards
    /// earlier entries.
    /// </summary>
    private void LoadObjectDefs() {
        structureDefinitions = new Dictionary<StructureType, StructureDef>();
        scriptableStructureDefs = new Dictionary<StructureType, ScriptableStructureDef>();

        // Read from file
        GameDefinitionFile readFile = GameDefinitionFile.ReadFromPath(Path.Combine(Application.dataPath, "GameDefinitionStandard.xml"));
        bool loadFromFile = false;

        // Read from resources
        foreach (var type in structureTypes) {
            // The asset path is the enum name appended to ScriptableObjects/Structures/. For
            // example, StructureType.Road loads ScriptableObjects/Structures/Road. Resources.Load
            // returns null when no such asset exists.
            ScriptableStructureDef scriptableDef = Resources.Load<ScriptableStructureDef>("ScriptableObjects/Structures/" + type);
            if (null != scriptableDef) {
                scriptableStructureDefs[type] = scriptableDef;
                // The runtime StructureDef is built from the loaded asset, so the two dictionaries
                // always get an entry for a type together.
                StructureDef def = new StructureDef( type, scriptableDef );
                structureDefinitions[type] = def;
            } else {
                // A missing asset only logs a message. Later lookups for that type fall back:
                // GetStructureDef returns defaultStructureDef and GetStructureMetadata returns a
                // new StructureDef, each with an error log.
                Debug.Log("Couldn't find scriptable of " + type);
            }
        }

        // When loadFromFile is true, each definition read from the file overwrites the
        // resource-built entry for its type in structureDefinitions only. scriptableStructureDefs
        // keeps the Resources asset.
        if (loadFromFile) {
            // Replace read values
            foreach (var def in readFile.structureDefinitions) {
                structureDefinitions[def.type] = def;
                // PrintedList prints "null" for a null anchor list, so this log line does not
                // throw on a definition without anchors.
                Debug.Log("Loaded def " + def.type + " anchors " + PrintedList<int>(def.internalAnchorPoints));
            }
            Debug.Log("Read from file: " + structureDefinitions.Count);
        }
        

        buildingDefinitions = new Dictionary<BuildingType, BuildingDef>();
        // Every building starts with isAffectedByHappiness set to true. The block below turns it
        // off for Barn, Base, Lodge, Silo, Well and Market.
        foreach (BuildingType t in System.Enum.GetValues(typeof(BuildingType))) {
            BuildingDef def = new BuildingDef();
            def.isAffectedByHappiness = true; // Default to all buildings being affected
            buildingDefinitions.Add(t, def);
        }
        {
            // Each override fetches the def through GetBuildingDef, which reads instance, so these
            // lines rely on the constructor having set instance before calling LoadObjectDefs.
            BuildingDef def;

            def = GetBuildingDef(BuildingType.Barn);
            def.isStorage = true;
            def.usesSharedInventory = true;
            def.hasItemFilter = true;
            def.isAffectedByHappiness = false;

            def = GetBuildingDef(BuildingType.Base);
            def.isStorage = true;
            def.usesSharedInventory = true;
            def.isAffectedByHappiness = false;

            def = GetBuildingDef(BuildingType.Lodge);
            def.isAffectedByHappiness = false;

            def = GetBuildingDef(BuildingType.Recharger);
            def.footprintOverride = 1;

            def = GetBuildingDef(BuildingType.Incinerator);
            def.footprintOverride = 1;
            // Only Incinerator and Void set footprintHeightOverride. Recharger, Silo and Well set
            // footprintOverride alone.
            def.footprintHeightOverride = 2;

            def = GetBuildingDef(BuildingType.Void);
            def.footprintOverride = 1;
            def.footprintHeightOverride = 2;

            def = GetBuildingDef(BuildingType.Silo);
            def.isStorage = true;
            def.footprintOverride = 1;
            def.hasItemFilter = true;
            def.isAffectedByHappiness = false;

            def = GetBuildingDef(BuildingType.Well);
            // Well is the only building given isAdjacentTransferAllowed.
            def.isAdjacentTransferAllowed = true;
            def.footprintOverride = 1;
            def.isAffectedByHappiness = false;

            def = GetBuildingDef(BuildingType.Market);
            def.isAffectedByHappiness = false;
        }

        agentDefinitions = new Dictionary<ItemType, AgentDefinition>();
        {
            AgentDefinition def;

            def = new AgentDefinition();
            def.canPlant = true;
            // Worker and Harvester get a real harvestable filter. Wagon and RailCart get
            // ItemType.Invalid.
            def.harvestableFilter = ItemType.FilterHarvestableWorker;
            def.defaultSpeed = 3.0f;
            def.populationValue = 1;
            agentDefinitions.Add(ItemType.Worker, def);

            def = new AgentDefinition();
            def.defaultSpeed = 5.0f;
            def.populationValue = 2;
            def.harvestableFilter = ItemType.Invalid;
            agentDefinitions.Add(ItemType.Wagon, def);

            def = new AgentDefinition();
            def.defaultSpeed = 5.0f;
            def.populationValue = 0;
            def.harvestableFilter = ItemType.Invalid;
            agentDefinitions.Add(ItemType.RailCart, def);

            def = new AgentDefinition();
            def.harvestableFilter = ItemType.FilterHarvestableDrill;
            def.defaultSpeed = 2.0f;
            def.populationValue = 4;
            agentDefinitions.Add(ItemType.Harvester, def);
        }
    }

    /// <summary>
    /// Get the set of points that a direction agnostic structure with the anchor pattern
    /// of the supplied pattern would have
    /// </summary>
    /// <returns>The set of anchors.</returns>
    /// <param name="pattern">Pattern.</param>
    public static List<int> AnchorsForPattern(AnchorPattern pattern) {
        // Each call returns a new list, so callers may modify the result without affecting other
        // calls. All is Lateral (0, 1, 2, 3) plus 8 and 9.
        switch (pattern) {
            case AnchorPattern.All:
                return new List<int> { 0, 1, 2, 3, 8, 9 };
            case AnchorPattern.BaseAndBack:
                return new List<int> { 2, 9 };
            case AnchorPattern.BaseAndFront:
                return new List<int> { 0, 9 };
            case AnchorPattern.BaseAndTop:
                return new List<int> { 8, 9 };
            case AnchorPattern.BaseOnly:
                return new List<int> { 9 };
            case AnchorPattern.FrontAndBack:
                return new List<int> { 0, 2 };
            case AnchorPattern.LeftAndRight:
                return new List<int> { 1, 3 };
            case AnchorPattern.Lateral:
                return new List<int> { 0, 1, 2, 3 };
            case AnchorPattern.Ramp:
                return new List<int> { 1, 2, 3, 9 };
        }

        // Reached by any AnchorPattern value without a case above, which yields an empty anchor
        // set.
        return new List<int>();
    }

    /// <summary>
    /// On a miss this logs an error and returns a new BuildingDef that is not stored, so changes to
    /// it are lost. It also lacks the isAffectedByHappiness = true that the constructor loop sets.
    /// </summary>
    public static BuildingDef GetBuildingDef(BuildingType buildingType) {
        BuildingDef def;
        if (instance.buildingDefinitions.TryGetValue( buildingType, out def )) {
            return def;
        } else {
            Debug.LogError("NO def for " + buildingType);
            return new BuildingDef();
        }
    }

    /// <summary>
    /// On a miss this returns the single shared defaultStructureDef, so every unknown type gets the
    /// same object. Changing that object affects all of them.
    /// </summary>
    public static ScriptableStructureDef GetStructureDef( StructureType structureType) {
        ScriptableStructureDef def;
        if (instance.scriptableStructureDefs.TryGetValue( structureType, out def ) ) {
            return def;
        } else {
            Debug.LogError("NO scriptable def for " + structureType);
            return instance.defaultStructureDef;
        }
    }

    /// <summary>
    /// Reads the runtime StructureDef. On a miss it logs an error and returns a new, unstored
    /// StructureDef.
    /// </summary>
    public static StructureDef GetStructureMetadata(StructureType structureType) {
        StructureDef def;
        if ( instance.structureDefinitions.TryGetValue(structureType, out def)) {
            return def;
        } else {
            Debug.LogError("NO def for " + structureType );
            return new StructureDef();
        }
    }

    /// <summary>
    /// This is an instance method, unlike the other lookups, so it reads the agentDefinitions of
    /// whichever Data it is called on rather than going through instance.
    /// </summary>
    public AgentDefinition GetAgentDef(ItemType agentType) {
        AgentDefinition def;
        if (agentDefinitions.TryGetValue(agentType, out def)) {
            return def;
        } else {
            Debug.LogError("NO def for " + agentType);
            return new AgentDefinition();
        }
    }

    #endregion

    #region What is Enabled

    /// <summary>
    /// Three outcomes. Listed buildings are enabled or disabled outright. Market is enabled only
    /// while GameManager.sellGoodsAtHouses is false, checked at each call. Any building not listed
    /// defaults to enabled.
    /// </summary>
    public static bool IsBuildingEnabled( BuildingType t ) {
        switch (t) {
            case BuildingType.Lodge:
            case BuildingType.Farm:
            case BuildingType.LumberMill:
            case BuildingType.RailDepot:
            case BuildingType.Base:
            case BuildingType.Barn:
            case BuildingType.Well:
            case BuildingType.GrainMill:
            case BuildingType.Bakery:
            case BuildingType.Extractor:
            case BuildingType.Diffuser:
            case BuildingType.Forge:
            case BuildingType.Pasture:
            case BuildingType.Forester:
            case BuildingType.School:
            case BuildingType.StoneMason:
            case BuildingType.Workshop:
            case BuildingType.MachineShop:
            case BuildingType.EnchantedForge:
            case BuildingType.SteamPowerPlant:
            case BuildingType.Packager:
            case BuildingType.Crusher:
            case BuildingType.Recharger:
            case BuildingType.Silo:
            case BuildingType.Teleporter:
            case BuildingType.Mine:
            case BuildingType.Enchanter:
            case BuildingType.Void:
                return true;
            case BuildingType.Market:
                return !GameManager.sellGoodsAtHouses;
            case BuildingType.ZipLine:
            case BuildingType.Crate:
            case BuildingType.Garage:
            case BuildingType.Construction:
            case BuildingType.Infuser:
            case BuildingType.PowerGear:
            case BuildingType.Stockpile:
            case BuildingType.TradingPost:
            case BuildingType.MagicSchool:
            case BuildingType.House2:
            case BuildingType.House3:
            case BuildingType.House4:
            case BuildingType.House5:
            case BuildingType.ManaGrower:
            case BuildingType.Incinerator:
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// A recipe type that Crafting.GetRecipe cannot resolve returns false instead of throwing.
    /// </summary>
    public static bool IsResearchEnabled( RecipeType type ) {
        Recipe recipe = Crafting.GetRecipe(type);
        return (null != recipe && recipe.enabled);
    }

    /// <summary>
    /// WaterWheel and DriveShaft follow GameManager.allowWaterPower at call time. A type not listed
    /// in any case logs a warning and counts as enabled, so new enum values are on until they are
    /// added here.
    /// </summary>
    public static bool IsStructureEnabled( StructureType t ) {
        switch (t) {

            case StructureType.Dam:
            case StructureType.Rail:
            case StructureType.Road:
            case StructureType.OneWay:
            case StructureType.Chute:
            case StructureType.FootPath:
            case StructureType.FarmTile:
            case StructureType.StoneWall:
            case StructureType.AgentTrigger:
            case StructureType.TreePlanter:
            case StructureType.HalfStairs:
            case StructureType.HalfSupportRamp:
            case StructureType.SupportHalf:
            case StructureType.PathGate:
            case StructureType.ConveyorBelt:
            case StructureType.WaterSensor:
            case StructureType.PlayerToggleSensor:
            case StructureType.LogicGate:
            case StructureType.ManaPipe:
            case StructureType.ManaConsumer:
            case StructureType.ManaProducer:
            case StructureType.ManaDiffuser:
            case StructureType.SteamPipe:
            case StructureType.RailStop:
            case StructureType.FireConsumer:
            case StructureType.WaterConsumer:
            case StructureType.EarthConsumer:
            case StructureType.AirConsumer:
            case StructureType.LogicFunctionSet:
            case StructureType.LogicFunctionGate:
            case StructureType.LogicFunctionTimer:
            case StructureType.LogicFunctionDelta:
            case StructureType.LogicFunctionPusher:
            case StructureType.LogicFunctionCounter:
            case StructureType.LogicFunctionMath:
            case StructureType.InventorySensor:
            case StructureType.LogicLamp:
            case StructureType.NeutralManaFilter:
            case StructureType.FireFilter:
            case StructureType.WaterFilter:
            case StructureType.EarthFilter:
            case StructureType.AirFilter:
            case StructureType.SteamConnector:
            case StructureType.Sorter:
            case StructureType.Pusher:
            case StructureType.Grabber:
            case StructureType.ConveyorBeltCloth:
            case StructureType.ConveyorBeltMagic:
            case StructureType.SupportWalkable:
            case StructureType.WoodBridge:
            case StructureType.StoneBridge:
            case StructureType.PillarScaffold:
            case StructureType.PillarScaffoldStone:
                return true;
            case StructureType.WaterWheel:
            case StructureType.DriveShaft:
                return GameManager.allowWaterPower;
            // On the fence... These structures have no effect on its own, meaning it can't be deactivated
            case StructureType.Fence:
                return true;
            case StructureType.DecorativeLantern:
                return false;
            // Not enabled
            case StructureType.None:
            case StructureType.Bridge:
            case StructureType.Support:
            case StructureType.Stairs:
            case StructureType.WoodWall:
            case StructureType.IronWall:
            case StructureType.WaterDuct:
            case StructureType.SpringStone:
            case StructureType.DrainStone:
            case StructureType.RailSwitch:
            case StructureType.ManaCollector:
            case StructureType.ChuteLoader:
            case StructureType.SupportRamp:
            case StructureType.RoadRamp:
            case StructureType.RoadRampHalf:
            case StructureType.ManaInfuser:
            case StructureType.PoweredRail:
            case StructureType.Resistor:
                return false;
            default:
                Debug.LogWarning("Enabled not specified for " + t);
                return true;
        }
    }

    /// <summary>
    /// Maps a purified element item to its pipe constant. For example, PurifiedEarth yields 0.5,
    /// and a non-element item such as Stone yields 1.
    /// </summary>
    public static float ManaProgressGeneratedPerPipeItem(ItemType pipeItem) {
        switch (pipeItem) {
            case ItemType.PurifiedFire:
                return FireManaProvidedByPipeItem;
            case ItemType.PurifiedWater:
                return WaterManaProvidedByPipeItem;
            case ItemType.PurifiedEarth:
                return EarthManaProvidedByPipeItem;
            case ItemType.PurifiedAir:
                return AirManaProvidedByPipeItem;
            default:
                return 1f;
        }
    }

    #endregion

    /// <summary>
    /// Returns all the buildings that can (likely) produce the supplied item type
    /// </summary>
    /// <returns>The providing.</returns>
    /// <param name="itemType">Item type.</param>
    public static List<BuildingType> BuildingsProviding(ItemType itemType) {
        // Scans buildingTypes in enum order and keeps buildings that are enabled and have a
        // potential recipe listing the item among its unique outputs. Returns an empty list if
        // none do.
        List<BuildingType> providing = new List<BuildingType>();
        foreach (BuildingType type in instance.buildingTypes) {
            if (IsBuildingEnabled(type) && IsBuildingProducerOf(type, itemType)) providing.Add(type);
        }
        return providing;
    }

    /// <summary>
    /// Returns true at the first potential recipe for the building whose uniqueOutputs contains the
    /// item. A building with no potential recipes returns false.
    /// </summary>
    public static bool IsBuildingProducerOf(BuildingType buildingType, ItemType itemType) {
        List<RecipeType> recipeTypes = Building.PotentialRecipeTypesForBuilding(buildingType);
        foreach (var recipeType in recipeTypes) {
            Recipe recipe = Crafting.GetRecipe(recipeType);
            if (recipe.uniqueOutputs.Contains(itemType)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the list stored in itemFilterMap itself, so adding to or removing from the result
    /// changes the filter table. Returns null for any type that is not an active filter.
    /// </summary>
    public static List<ItemType> ItemsInFilter(ItemType filter) {
        List<ItemType> result;
        if (instance.itemFilterMap.TryGetValue(filter, out result)) return result;
        return null;
    }

    /// <summary>
    /// Collects everything gated on the given research: enabled buildings first, then structures
    /// passing Structure.IsEnabled, then enabled Recipe objects. The entries mix BuildingType,
    /// StructureType and Recipe values. An entry is added once per matching RequiredResearch, so
    /// repeated requirements produce duplicates.
    /// </summary>
    public static List<object> UnlocksForResearch(ItemType knowledgeType) {

        List<object> unlocks = new List<object>();

        foreach (BuildingType buildingType in instance.buildingTypes) {
            if (IsBuildingEnabled(buildingType)) {
                List<Requirement> reqs = Research.RequirementsForBuilding(buildingType);
                foreach (var requirement in reqs) {
                    if (requirement is RequiredResearch) {
                        RequiredResearch research = (RequiredResearch)requirement;
                        if (research.requiredResearch == knowledgeType) {
                            unlocks.Add(buildingType);
                        }
                    }
                }
            }
        }

        foreach (StructureType structureType in instance.structureTypes) {
            // ManaPipe and SteamPipe are skipped before their requirements are read, so they never
            // appear as unlocks.
            if (structureType == StructureType.ManaPipe || structureType == StructureType.SteamPipe) continue;
            if (Structure.IsEnabled(structureType)) {
                List<Requirement> reqs = Research.RequirementsForStructure(structureType);
                foreach (var requirement in reqs) {
                    if (requirement is RequiredResearch) {
                        RequiredResearch research = (RequiredResearch)requirement;
                        if (research.requiredResearch == knowledgeType) {
                            unlocks.Add(structureType);
                        }
                    }
                }
            }
        }

        foreach (RecipeType recipeType in instance.recipeTypes) {
            Recipe recipe = Crafting.GetRecipe(recipeType);
            if (recipe.enabled) {
                foreach (var requirement in recipe.requirements) {
                    if (requirement is RequiredResearch) {
                        RequiredResearch research = (RequiredResearch)requirement;
                        if (research.requiredResearch == knowledgeType) {
                            unlocks.Add(recipe);
                        }
                    }
                }
            }
        }

        return unlocks;
    }

    /// <summary>
    /// Full covers solid fills such as supports, walls and bridges. SteepRamp covers full-height
    /// ramps and stairs, and PartialRamp covers their half-height versions.
    /// </summary>
    public static GroundFillState FillStateForStructure(StructureType type) {
        switch (type) {
            case StructureType.Support:
            case StructureType.Bridge:
            case StructureType.StoneWall:
            case StructureType.WaterDuct:
            case StructureType.SupportHalf:
            case StructureType.SupportWalkable:
            case StructureType.WoodBridge:
            case StructureType.StoneBridge:
                return GroundFillState.Full;
            case StructureType.Stairs:
            case StructureType.SupportRamp:
            case StructureType.RoadRamp:
                return GroundFillState.SteepRamp;
            case StructureType.HalfStairs:
            case StructureType.HalfSupportRamp:
            case StructureType.RoadRampHalf:
                return GroundFillState.PartialRamp;
            case StructureType.PillarScaffold:
            case StructureType.PillarScaffoldStone:
            // PillarScaffold and PillarScaffoldStone share the default case, so they report None
            // like any unlisted type.
            default: return GroundFillState.None;
        }
    }

    /// <summary>
    /// Formats a count prefix followed by each element and a trailing comma. For example, the list
    /// {2, 9} prints "Count:2 2,9,". A null list prints "null".
    /// </summary>
    public static string PrintedList<T>(List<T> list) {
        if (null == list) { return "null"; }
        StringBuilder builder = new StringBuilder();
        builder.Append("Count:" + list.Count + " ");
        foreach (var obj in list) {
            builder.Append(obj.ToString());
            builder.Append(",");
        }
        return builder.ToString();
    }

    /// <summary>
    /// Distinguishes None from Unwalkable. The listed bridges, scaffolds and None give None, while
    /// any other unlisted structure gives Unwalkable. Road ramps count as Road, and stairs count as
    /// FootPath.
    /// </summary>
    public static NavPathType PathTypeForStructure(StructureType structure) {
        switch(structure) {
            case StructureType.Road:
            case StructureType.RoadRamp:
            case StructureType.RoadRampHalf:
                return NavPathType.Road;
            case StructureType.Rail:
                return NavPathType.Rail;
            case StructureType.DriveShaft:
            case StructureType.WaterWheel:
                return NavPathType.WaterPower;
            case StructureType.WaterDuct:
                return NavPathType.WaterDuct;
            case StructureType.SteamPipe:
                return NavPathType.SteamPower;
            case StructureType.Chute:
                return NavPathType.Chute;
            case StructureType.ManaPipe:
            case StructureType.ManaConsumer:
            case StructureType.ManaProducer:
            case StructureType.ManaDiffuser:
            case StructureType.ManaInfuser:
            case StructureType.FireConsumer:
            case StructureType.WaterConsumer:
            case StructureType.EarthConsumer:
            case StructureType.AirConsumer:
            case StructureType.NeutralManaFilter:
            case StructureType.FireFilter:
            case StructureType.WaterFilter:
            case StructureType.EarthFilter:
            case StructureType.AirFilter:
                return NavPathType.ManaPipe;
            case StructureType.Stairs:
            case StructureType.FootPath:
            case StructureType.HalfStairs:
                return NavPathType.FootPath;
            case StructureType.ConveyorBelt:
            case StructureType.ConveyorBeltCloth:
            case StructureType.ConveyorBeltMagic:
                return NavPathType.ConveyorBelt;
            case StructureType.None:
            case StructureType.Bridge:
            case StructureType.SupportWalkable:
            case StructureType.WoodBridge:
            case StructureType.StoneBridge:
            case StructureType.PillarScaffold:
            case StructureType.PillarScaffoldStone:
                return NavPathType.None;
            default:
                return NavPathType.Unwalkable;
        }
    }

    /// <summary>
    /// Describes the walkable surface on top of a structure. Walls and stone bridges give Road,
    /// wood bridges give FootPath, half and walkable supports give Unwalkable, and anything else
    /// gives None.
    /// </summary>
    public static NavPathType PathTypeForStructureTop(StructureType structure) {
        switch (structure) {
            case StructureType.WoodWall:
            case StructureType.StoneWall:
            case StructureType.StoneBridge:
                return NavPathType.Road;
            case StructureType.WoodBridge:
                return NavPathType.FootPath;
            case StructureType.SupportHalf:
            case StructureType.SupportWalkable:
                return NavPathType.Unwalkable;
            default:
                return NavPathType.None;
        }
    }

    /// <summary>
    /// True for eleven structure types: the supports, pillars, bridges, WaterDuct, StoneWall and
    /// DriveShaft. Every other type returns false.
    /// </summary>
    public static bool UsesBlockCursor( StructureType type ) {
        return (type == StructureType.Support ||
                type == StructureType.SupportHalf ||
                type == StructureType.SupportWalkable ||
                type == StructureType.PillarScaffold ||
                type == StructureType.PillarScaffoldStone ||
                type == StructureType.WoodBridge ||
                type == StructureType.StoneBridge ||
                type == StructureType.WaterDuct ||
                type == StructureType.StoneWall ||
                type == StructureType.DriveShaft ||
                type == StructureType.Bridge);
    }

    /// <summary>
    /// True only for the types listed in the switch. Every other type, including ramps, stairs and
    /// WaterWheel, returns false.
    /// </summary>
    public static bool IsDirectionAgnostic( StructureType type ) {
        switch (type) {
            case StructureType.Rail:
            case StructureType.Support:
            case StructureType.Road:
            case StructureType.Chute:
            case StructureType.FootPath:
            case StructureType.FarmTile:
            case StructureType.WoodWall:
            case StructureType.StoneWall:
            case StructureType.IronWall:
            case StructureType.WaterDuct:
            case StructureType.AgentTrigger:
            case StructureType.TreePlanter:
            case StructureType.ManaCollector:
            case StructureType.SupportHalf:
            case StructureType.WaterSensor:
            case StructureType.PlayerToggleSensor:
            case StructureType.LogicGate:
            case StructureType.ManaPipe:
            case StructureType.ManaConsumer:
            case StructureType.DriveShaft:
            case StructureType.SteamPipe:
            case StructureType.PoweredRail:
            case StructureType.LogicFunctionSet:
            case StructureType.LogicFunctionGate:
            case StructureType.LogicFunctionTimer:
            case StructureType.LogicFunctionDelta:
            case StructureType.LogicFunctionPusher:
            case StructureType.LogicFunctionCounter:
            case StructureType.LogicFunctionMath:
            case StructureType.InventorySensor:
            case StructureType.NeutralManaFilter:
            case StructureType.FireFilter:
            case StructureType.WaterFilter:
            case StructureType.EarthFilter:
            case StructureType.AirFilter:
            case StructureType.SteamConnector:
            case StructureType.SupportWalkable:
            case StructureType.WoodBridge:
            case StructureType.StoneBridge:
            case StructureType.PillarScaffold:
            case StructureType.PillarScaffoldStone:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Pairs with AnchorsForPattern. For example, StoneWall maps to All, which expands to {0, 1, 2,
    /// 3, 8, 9}, and any unlisted type maps to BaseOnly, which expands to {9}.
    /// </summary>
    public static AnchorPattern AnchorPatternForStructure( StructureType type ) {
        switch (type) {
            case StructureType.Support:
            case StructureType.SupportHalf:
            case StructureType.DriveShaft:
            case StructureType.WoodWall:
            case StructureType.StoneWall:
            case StructureType.SupportWalkable:
            case StructureType.WoodBridge:
            case StructureType.StoneBridge:
            case StructureType.WaterDuct:
                return AnchorPattern.All;
            case StructureType.PillarScaffold:
            case StructureType.PillarScaffoldStone:
                return AnchorPattern.BaseAndTop;
            case StructureType.WaterWheel:
                return AnchorPattern.LeftAndRight;
            case StructureType.Bridge:
                return AnchorPattern.FrontAndBack;
            case StructureType.Stairs:
            case StructureType.HalfSupportRamp:
            case StructureType.SupportRamp:
            case StructureType.HalfStairs:
            case StructureType.RoadRamp:
            case StructureType.RoadRampHalf:
                return AnchorPattern.BaseAndBack;
        }
        return AnchorPattern.BaseOnly;
    }

    /// <summary>
    /// Groups structures into layers. Types listed under the None case give the same result as the
    /// default, so only the Scaffolds, Overlays, WorkerPaths and ConveyorBelts groups return a
    /// different layer.
    /// </summary>
    public static StructureEquivalenceLayer EquivalenceLayerForStructure(StructureType type) {
        switch (type) {
            case StructureType.Support:
            case StructureType.SupportWalkable:
            case StructureType.WoodBridge:
            case StructureType.StoneBridge:
            case StructureType.PillarScaffold:
            case StructureType.PillarScaffoldStone:
            case StructureType.SupportHalf:
            case StructureType.SupportRamp:
            case StructureType.HalfSupportRamp:
            case StructureType.StoneWall:
                return StructureEquivalenceLayer.Scaffolds;
            case StructureType.HalfStairs:
            case StructureType.ManaPipe:
            case StructureType.ManaConsumer:
            case StructureType.ManaCollector:
            case StructureType.ManaProducer:
            case StructureType.ManaDiffuser:
            case StructureType.ManaInfuser:
            case StructureType.SteamPipe:
            case StructureType.TreePlanter:
            case StructureType.RoadRamp:
            case StructureType.RoadRampHalf:
                return StructureEquivalenceLayer.None;
            case StructureType.AgentTrigger:
            case StructureType.OneWay:
            case StructureType.ChuteLoader:
            case StructureType.RailSwitch:
            case StructureType.WaterSensor:
            case StructureType.PlayerToggleSensor:
            case StructureType.LogicGate:
            case StructureType.PoweredRail:
            case StructureType.PathGate:
            case StructureType.RailStop:
            case StructureType.LogicFunctionSet:
            case StructureType.LogicFunctionGate:
            case StructureType.LogicFunctionTimer:
            case StructureType.LogicFunctionDelta:
            case StructureType.LogicFunctionPusher:
            case StructureType.LogicFunctionCounter:
            case StructureType.LogicFunctionMath:
            case StructureType.InventorySensor:
            case StructureType.SteamConnector:
            case StructureType.Sorter:
            case StructureType.Pusher:
            case StructureType.Grabber:
                return StructureEquivalenceLayer.Overlays;
            case StructureType.Road:
            case StructureType.FootPath:
                return StructureEquivalenceLayer.WorkerPaths;
            case StructureType.ConveyorBelt:
            case StructureType.ConveyorBeltCloth:
            case StructureType.ConveyorBeltMagic:
                return StructureEquivalenceLayer.ConveyorBelts;
            default:
                return StructureEquivalenceLayer.None;
        }
    }

    /// <summary>
    /// Both leading case groups return Path, so pipes, shafts and belts are classed with roads and
    /// rails. Unlisted types, such as supports and FarmTile, return None.
    /// </summary>
    public static StructureCategory CategoryForStructure(StructureType type) {
        switch (type) {
            case StructureType.Rail:
            case StructureType.Road:
            case StructureType.Chute:
            case StructureType.FootPath:
            case StructureType.WaterDuct:
                return StructureCategory.Path;
            case StructureType.ManaPipe:
            case StructureType.DriveShaft:
            case StructureType.SteamPipe:
            case StructureType.ConveyorBelt:
            case StructureType.ConveyorBeltCloth:
            case StructureType.ConveyorBeltMagic:
                return StructureCategory.Path;
            case StructureType.OneWay:
            case StructureType.AgentTrigger:
            case StructureType.RailSwitch:
            case StructureType.ChuteLoader:
            case StructureType.PoweredRail:
            case StructureType.PathGate:
            case StructureType.RailStop:
            case StructureType.FireConsumer:
            case StructureType.WaterConsumer:
            case StructureType.EarthConsumer:
            case StructureType.AirConsumer:
            case StructureType.ManaConsumer:
            case StructureType.ManaProducer:
            case StructureType.ManaDiffuser:
            case StructureType.ManaInfuser:
            case StructureType.NeutralManaFilter:
            case StructureType.FireFilter:
            case StructureType.WaterFilter:
            case StructureType.EarthFilter:
            case StructureType.AirFilter:
            case StructureType.Resistor:
            case StructureType.WaterSensor:
            case StructureType.PlayerToggleSensor:
            case StructureType.LogicGate:
            case StructureType.SteamConnector:
            case StructureType.Sorter:
            case StructureType.Pusher:
            case StructureType.Grabber:
            case StructureType.LogicFunctionSet:
            case StructureType.LogicFunctionGate:
            case StructureType.LogicFunctionTimer:
            case StructureType.LogicFunctionDelta:
            case StructureType.LogicFunctionPusher:
            case StructureType.LogicFunctionCounter:
            case StructureType.LogicFunctionMath:
            case StructureType.InventorySensor:
                return StructureCategory.Overlay;
            default:
                return StructureCategory.None;
        }
    }

    /// <summary>
    /// Each ItemList is the cost of one upgrade step, in order. Base has nine steps, and Market,
    /// Pasture, Mine and Lodge have four each. Any other building returns an empty list.
    /// </summary>
    public static List<ItemList> UpgradesForBuilding(BuildingType t) {
        List<ItemList> costs = new List<ItemList>();
        switch( t ) {
            case BuildingType.Market:
                costs.Add(new ItemList(new ItemCount(ItemType.Gold, 20)));
                costs.Add(new ItemList(new ItemCount(ItemType.Gold, 50)));
                costs.Add(new ItemList(new ItemCount(ItemType.Gold, 200)));
                costs.Add(new ItemList(new ItemCount(ItemType.Gold, 800)));
                break;
            case BuildingType.Pasture:
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 100), new ItemCount(ItemType.Plank, 20)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 200), new ItemCount(ItemType.StoneSlab, 20)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 500), new ItemCount(ItemType.IronPlate, 20)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 1000), new ItemCount(ItemType.PurifiedEarth, 20)));
                break;
            case BuildingType.Mine:
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 500), new ItemCount(ItemType.RailTile, 20)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 1000), new ItemCount(ItemType.RailTile, 50)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 4000), new ItemCount(ItemType.RailTile, 200)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 10000), new ItemCount(ItemType.PurifiedEarth, 100)));
                break;
            case BuildingType.Lodge:
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 10), new ItemCount(ItemType.Plank, 5)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 40), new ItemCount(ItemType.Cloth, 5)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 100), new ItemCount(ItemType.Remedy, 5)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 250), new ItemCount(ItemType.PurifiedMana, 10)));
                break;
            case BuildingType.Base:
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 20), new ItemCount(ItemType.Plank, 10)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 80), new ItemCount(ItemType.StoneSlab, 20)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 250), new ItemCount(ItemType.IronPlate, 50)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 500)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 1000)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 2000)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 4000)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 6000)));
                costs.Add(new ItemList( new ItemCount(ItemType.Gold, 8000)));
                break;
        }
        return costs;
    }

    #region Strings

    /// <summary>
    /// Enum.IsDefined with a string matches exact, case-sensitive enum names only. "Block" and
    /// "Flatten" are mapped by hand to BlockUp and FlattenUp, and any other string returns
    /// CursorTool.None.
    /// </summary>
    public static CursorTool TryParseCursorTool( string cursorToolString ) {
        if (System.Enum.IsDefined(typeof(CursorTool), cursorToolString)) {
            return (CursorTool)System.Enum.Parse(typeof(CursorTool), cursorToolString);
        } else if (cursorToolString == "Block") {
            return CursorTool.BlockUp;
        } else if (cursorToolString == "Flatten") {
            return CursorTool.FlattenUp;
        }
        return CursorTool.None;
    }

    #endregion

    #region Uniform Costs

    /// <summary>
    /// Returns a new ItemList holding one entry from terrainPurchaseCosts. For example, numRevealed
    /// 3 costs 400 Gold, and 20 is clamped to the last entry at 10000 Gold. A negative count logs
    /// an error and is charged the first cost of 100 Gold.
    /// </summary>
    public static ItemList CostForTerrainPurchase( int numRevealed ) {
        ItemList itemList = new ItemList();
        List<ItemCount> costs = instance.terrainPurchaseCosts;
        if (numRevealed < 0) {
            Debug.LogError("Negative num revealed count");
            itemList.AddItemCount(costs[0]);
        } else if (numRevealed < costs.Count) {
            itemList.AddItemCount(costs[numRevealed]);
        } else {
            // Cost Max
            itemList.AddItemCount(costs[costs.Count - 1]);
        }
        return itemList;
    }

    #endregion
}
