/*
 * Holds inspector-assigned prefab references for terrain, agents, items, structures, previews and
 * effects, and exposes them through a static singleton that Awake or AwakeFromEditor sets.
 * LoadItemPrefabs builds a lookup from item type to prefab. It uses a dedicated prefab where
 * PrefabForPhysicalItem has one, and otherwise a hidden, inactive copy of the generic physical
 * item set up for that type; packable types also get a package template. ItemPrefab reads that
 * lookup, so LoadItemPrefabs must run after the singleton is set and after Data.Instance lists its
 * item types. The other static helpers map item and path kinds to specific prefab fields.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PrefabManager : MonoBehaviour
{
  public GameObject groundRender;
  public GameObject oneWayBlock;
  public GameObject logicPlanePrefab;
  public GameObject waterPlanePrefab;

  public GameObject harvester;
  public GameObject person;
  public GameObject wagon;
  public GameObject railCart;
  public GameObject droplet;

  public GameObject blockScaffold;

  public GameObject tree;
  public List<GameObject> trees;
  public GameObject grain;
  public List<GameObject> rockRenders;
  public List<GameObject> grainRenders;
  public List<GameObject> herbRenders;
  public List<GameObject> ironRenders;
  public List<GameObject> coalRenders;
  public List<GameObject> manaRenders;
  public List<GameObject> gemRedRenders;
  public List<GameObject> gemOrangeRenders;
  public List<GameObject> gemYellowRenders;
  public List<GameObject> gemGreenRenders;
  public List<GameObject> gemAquaRenders;
  public List<GameObject> gemBlueRenders;
  public List<GameObject> gemPurpleRenders;
  public List<GameObject> gemPinkRenders;
  public GameObject genericItemSource;

  public List<GameObject> terrainTreeRenders;
  public List<GameObject> terrainRockRenders;
  public List<GameObject> terrainGrainRenders;
  public List<GameObject> terrainCoalRenders;
  public List<GameObject> terrainDetailPrefabs;

  public List<Texture2D> terrainSplatTextures;

  /// <summary>
  /// Returns whatever instance was assigned last; it stays null until Awake or AwakeFromEditor has
  /// run.
  /// </summary>
  public static PrefabManager Instance { get { return instance; } }
  /// <summary>
  /// Filled only by LoadItemPrefabs and null before that, so calling ItemPrefab first throws a
  /// NullReferenceException. Keys include both plain item types and the packed types derived from
  /// them.
  /// </summary>
  private Dictionary<ItemType, GameObject> itemPrefabs;
  /// <summary>
  /// Each Awake overwrites this, so if several managers exist, the last one to wake is the one
  /// every static helper uses.
  /// </summary>
  private static PrefabManager instance;

  public GameObject genericPhysicalItem;
  public GameObject itemBook;
  public GameObject itemGrain;
  public GameObject itemPackage;
  public GameObject itemPaper;
  public GameObject itemPlank;
  public GameObject itemStone;
  public GameObject itemIronOre;
  public GameObject itemCoal;
  public GameObject itemStoneSlab;
  public GameObject itemWaterBucket;
  public GameObject itemWood;

  public GameObject rail;
  public GameObject railRamp;

  public GameObject railPathStraight;
  public GameObject railPathCorner;
  public GameObject railPathRamp;
  public GameObject railPathRampSteep;

  public GameObject driveShaft;

  public GameObject chutePathStraight;
  public GameObject chutePathCorner;
  public GameObject chutePathRamp;
  public GameObject chutePathRampSteep;

  public GameObject chute;
  public GameObject chuteRamp;

  public GameObject conveyorBelt;
  public GameObject beltPathStraight;
  public GameObject beltPathRamp;
  public GameObject beltPathRampSteep;
  public GameObject bridge;
  public GameObject decorativeLantern;
  public GameObject railStop;
  public GameObject road;
  public GameObject roadRamp;
  public GameObject roadRampHalf;
  public GameObject footPath;
  public GameObject footPathRamp;
  public GameObject grabber;
  public GameObject dam;
  public GameObject pillarScaffold;
  public GameObject pillarScaffoldStone;
  public GameObject pusher;
  public GameObject steamPipe;
  public GameObject steamPipeRender;
  public GameObject steamConnector;
  public GameObject stoneBridge;
  public GameObject sorter;
  public GameObject support;
  public GameObject supportHalf;
  public GameObject supportRamp;
  public GameObject supportWalkable;
  public GameObject halfSupportRamp;
  public GameObject stairs;
  public GameObject halfStairs;
  public GameObject stoneWall;
  public GameObject farmTile;
  public GameObject treePlanter;

  public GameObject logicGate;
  public GameObject logicFunctionSet;
  public GameObject logicFunctionGate;
  public GameObject logicFunctionTimer;
  public GameObject logicFunctionDelta;
  public GameObject logicFunctionPusher;
  public GameObject logicFunctionCounter;
  public GameObject logicFunctionMath;

  public GameObject logicLamp;

  public GameObject inventorySensor;

  public GameObject manaPipeBase;
  public GameObject manaPipePathStraight;
  public GameObject manaProducer;
  public GameObject manaConsumer;
  public GameObject manaInfuser;
  public GameObject manaDiffuser;
  public GameObject manaFilter;
  public GameObject manaCollector;

  public GameObject resistor;

  public GameObject fence;

  public GameObject waterDuct;
  public GameObject waterWheel;
  public GameObject springStone;
  public GameObject drainStone;

  public GameObject railSwitch;
  public GameObject agentTrigger;
  public GameObject chuteLoader;
  public GameObject pathGate;
  public GameObject playerToggleSensor;
  public GameObject poweredRail;
  public GameObject undefinedStructure;
  public GameObject waterSensor;
  public GameObject woodBridge;
  public GameObject bakery;
  public GameObject barn;
  public GameObject baseBuilding;
  public GameObject construction;
  public GameObject crate;
  public GameObject crusher;
  public GameObject diffuser;
  public GameObject enchanter;

  public GameObject extractor;
  public GameObject farmPrefab;
  public GameObject foresterPrefab;
  public GameObject foundry;
  public GameObject enchantedForge;
  public GameObject housePrefab;
  public GameObject incinerator;
  public GameObject infuser;
  public GameObject lumberMillPrefab;
  public GameObject market;
  public GameObject machineShop;
  public GameObject mill;
  public GameObject mine;
  public GameObject packager;
  public GameObject powerWheel;
  public GameObject railDepot;
  public GameObject recharger;
  public GameObject school;
  public GameObject silo;
  public GameObject steamPowerPlant;
  public GameObject sheepPasturePrefab;
  public GameObject stockpile;
  public GameObject stoneMason;
  public GameObject teleporter;
  public GameObject tradingPost;
  public GameObject well;
  public GameObject garage;
  public GameObject voidBuilding;
  public GameObject workshop;
  public GameObject zipLine;

  public GameObject cursorPreviewPrefab;
  public GameObject railPreviewPrefab;
  public GameObject blockPreviewPrefab;
  public GameObject movePreviewPrefab;
  public GameObject pathIndicator;
  public GameObject agentObstructionOutline;
  public GameObject oneWayPreviewPrefab;
  public GameObject navDataDebugPrefab;

  public GameObject exchangeIndicator;
  public GameObject itemTargetTrigger;
  public GameObject accessPointIndicator;
  public GameObject roadPreview;
  public GameObject buildTerrainPreview;
  public GameObject agentDebug;

  public GameObject terrainRevealTrigger;

  public GameObject stoneBoulder;
  public GameObject ironBoulder;
  public GameObject manaBoulder;
  public GameObject flourBoulder;
  public GameObject animalFeedBoulder;

  public GameObject physicalItemMover;
  public GameObject manaPipeItem;
  public GameObject logicTransmissionParticles;
  public GameObject logicTransmissionEffect;

  public GameObject previewLinePrefab;

  private void Awake()
  {
    instance = this;
  }

  #region Editor specific

  public void AwakeFromEditor()
  {
    // Does the same assignment as Awake, so callers can set the singleton without waiting for
    // Unity's Awake.
    instance = this;
  }

  #endregion

  public void LoadItemPrefabs()
  {
    // A fresh dictionary is made on every call, so earlier entries are dropped. The clones created
    // by earlier calls are not destroyed here.
    itemPrefabs = new Dictionary<ItemType, GameObject>();
    foreach (ItemType physicalItemType in Data.Instance.physicalItemTypes)
    {
      // Null when the type has no dedicated prefab, or when icon testing sends non-package types
      // down the generic path.
      GameObject existingPrefab = PrefabForPhysicalItem(physicalItemType);
      if (existingPrefab != null)
      {
        itemPrefabs[physicalItemType] = existingPrefab;
      }
      else
      {
        GameObject itemPrefab = UnityEngine.Object.Instantiate(instance.genericPhysicalItem);
        itemPrefab.name = "Physical Item Prefab " + physicalItemType;
        // HideInHierarchy keeps these generated templates out of the hierarchy window.
        // SetActive(false) below keeps the template itself from being shown or updated in the
        // scene.
        itemPrefab.hideFlags = HideFlags.HideInHierarchy;
        // Configures the cloned generic item to render this particular type; without this, every
        // generated template would look like the unconfigured generic item.
        itemPrefab.GetComponent<PhysicalItemRender>().LoadItem(physicalItemType);
        itemPrefabs[physicalItemType] = itemPrefab;
        itemPrefab.SetActive(false);
      }

      // A packable type yields two entries: the one above under its own type, and a package
      // template under its packed type.
      if (Item.IsPackable(physicalItemType))
      {
        ItemType packedItemType = Item.PackedItem(physicalItemType);
        // This relies on PrefabForPhysicalItem returning a prefab for the packed type. It returns
        // itemPackage whenever Item.IsPackage is true for that type; a null here would make
        // Instantiate throw.
        GameObject packagePrefab = UnityEngine.Object.Instantiate(PrefabForPhysicalItem(packedItemType));
        packagePrefab.name = "Package Prefab " + physicalItemType;
        packagePrefab.hideFlags = HideFlags.HideInHierarchy;
        // The package template is configured with the original, unpacked type even though it is
        // stored under the packed key.
        packagePrefab.GetComponent<PhysicalItemRender>().LoadItem(physicalItemType);
        // The indexer overwrites, so if a packed type also appears in physicalItemTypes, whichever
        // write happens later in the loop decides its prefab.
        itemPrefabs[packedItemType] = packagePrefab;
        packagePrefab.SetActive(false);
      }
    }
  }

  public static GameObject ItemPrefab(ItemType type)
  {
    // Lookup only; it never builds a missing template, so types added after LoadItemPrefabs are
    // not found until it runs again.
    if (instance.itemPrefabs.TryGetValue(type, out GameObject item))
    {
      return item;
    }
    else
    {
      // The fallback is the inspector's itemGrain field, not the dictionary entry for Grain. The
      // two are the same object only when Grain resolved to its dedicated prefab.
      Debug.LogError("No prefab found for " + type + " using default Grain");
      return Instance.itemGrain;
    }
  }

  private GameObject PrefabForPhysicalItem(ItemType type)
  {
    // Packages are checked before the icon-testing flag, so every package type maps to itemPackage
    // even while icons are being tested.
    if (Item.IsPackage(type)) return instance.itemPackage;
    // While icon testing is on, every non-package type returns null, which forces LoadItemPrefabs
    // to generate a generic template for it.
    if (DebugCommands.isTestingIcons) return null;

    switch (type)
    {
      case ItemType.Stone: return Instance.itemStone;
      case ItemType.Coal: return Instance.itemCoal;
      case ItemType.IronOre: return Instance.itemIronOre;
      case ItemType.Book: return Instance.itemBook;
      case ItemType.Paper: return Instance.itemPaper;
      case ItemType.Grain: return Instance.itemGrain;
      case ItemType.StoneSlab: return Instance.itemStoneSlab;
      case ItemType.Plank: return Instance.itemPlank;
      case ItemType.Wood: return Instance.itemWood;
      // Handled explicitly but gives the same null as the fallthrough, so WoodWheel always gets a
      // generated template.
      case ItemType.WoodWheel: return null;
    }
    // Any type not listed, for example Mana or Flour, returns null and so gets a generic template
    // in LoadItemPrefabs.
    return null;
  }

  public static GameObject PrefabForManaPipeItem(ItemType type)
  {
    // The type is ignored; every item in a mana pipe uses the same prefab.
    return instance.manaPipeItem;
  }

  public static GameObject PrefabForBoulderItem(ItemType type)
  {
    // Only Stone, IronOre, Mana, Flour and AnimalFeed have boulders; every other type returns
    // null, which callers must handle.
    switch(type)
    {
      case ItemType.Stone: return instance.stoneBoulder;
      case ItemType.IronOre: return instance.ironBoulder;
      case ItemType.Mana: return instance.manaBoulder;
      case ItemType.Flour: return instance.flourBoulder;
      case ItemType.AnimalFeed: return instance.animalFeedBoulder;
      default: return null;
    }
  }

  // Construction tool specific
  public static GameObject SubPathPrefab(StructureType pathStructure, AutoPathType autoPathType)
  {
    // Mana pipes ignore autoPathType, so a corner or ramp request still returns the straight
    // piece.
    if (pathStructure == StructureType.ManaPipe)
    {
      return instance.manaPipePathStraight;
    }

    if (pathStructure == StructureType.Rail)
    {
      // Rails and chutes both cover all four shapes: Straight, Corner, Ramp and SteepRamp.
      switch(autoPathType)
      {
        case AutoPathType.Straight: return instance.railPathStraight;
        case AutoPathType.Corner: return instance.railPathCorner;
        case AutoPathType.Ramp: return instance.railPathRamp;
        case AutoPathType.SteepRamp: return instance.railPathRampSteep;
        default: return null;
      }
    }

    if (pathStructure == StructureType.ConveyorBelt ||
        pathStructure == StructureType.ConveyorBeltCloth ||
        pathStructure == StructureType.ConveyorBeltMagic)
    {
      // Belts have no corner piece, so a Corner request returns null here without a warning. All
      // three belt variants share the same path prefabs.
      switch(autoPathType)
      {
        case AutoPathType.Straight: return instance.beltPathStraight;
        case AutoPathType.Ramp: return instance.beltPathRamp;
        case AutoPathType.SteepRamp: return instance.beltPathRampSteep;
        default: return null;
      }
    }

    if (pathStructure == StructureType.Chute)
    {
      switch(autoPathType)
      {
        case AutoPathType.Straight: return instance.chutePathStraight;
        case AutoPathType.Corner: return instance.chutePathCorner;
        case AutoPathType.Ramp: return instance.chutePathRamp;
        case AutoPathType.SteepRamp: return instance.chutePathRampSteep;
        default: return null;
      }
    }

    // Reached only by structure types outside the four handled groups. An unmatched shape inside a
    // handled group returns null silently from its switch.
    Debug.LogWarning("No prefab assigned for " + pathStructure + " " + autoPathType);
    return null;
  }
}
