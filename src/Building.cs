/*
 * Runs one placed building as a Unity component. It covers a recipe state machine, inventory
 * plumbing and placement or save-load helpers. A building starts either through
 * OnCreatedFromCursor or through LoadFromData followed later by FinalizeLoad. Both paths call
 * LoadDef before any recipe is set, so the fixed-slot flag is known when slots are laid out. Each
 * frame, Update advances the current recipe instance by ProductionSpeed and tries to finish it
 * once progress reaches 1. Every inventory change re-enters TryBeginProduction through
 * OnInventoryChanged, and RecalculateInventoryMetadata rebuilds the accepted and priority goods
 * lists that agents read. Static helpers map a BuildingType to its recipes, prefab, access points,
 * footprint, slot layout and link rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using UnityEngine.SceneManagement;
using System.Text;
using AssemblyCSharp;

/// <summary>
/// SelectionBase makes a click in the Unity Scene view select this object rather than one of its
/// child meshes.
/// </summary>
[SelectionBase]
public class Building : BehaviorTarget
{
    /// <summary>
    /// Not kept by Unity serialization; it is set from the cursor type or the save data, and
    /// GetData writes it out explicitly.
    /// </summary>
    [NonSerialized]
    public BuildingType type;
    public Block block;
    /// <summary>
    /// Rotation index passed to GridData.Rotate, footprint rotation and access point world
    /// positions.
    /// </summary>
    public int facingDir;
    /// <summary>
    /// Crafting time of the recipe now being produced, or 1 when there is none; ProductionSpeed
    /// divides 1 by it.
    /// </summary>
    protected float baselineProductionTime;

    public GridData debugBlockData;
    /// <summary>
    /// Zero-based; titles and detail text show upgradeLevel + 1, so level 0 appears as no level at
    /// all.
    /// </summary>
    public int upgradeLevel = 0;

    /// <summary>
    /// activeRecipeType and activeRecipe are the chosen recipe template, and they persist across
    /// cycles.
    /// </summary>
    public RecipeType activeRecipeType = RecipeType.None;
    public Recipe activeRecipe;
    /// <summary>
    /// Per-cycle instance created by RecipeInstance.Create. Every path that drops it calls
    /// GameObject.Destroy first, so the Unity object does not outlive the cycle.
    /// </summary>
    public RecipeInstance currentlyProducingRecipe;
    public ProductionState productionState;

    public bool isWaterAdjacent;
    /// <summary>
    /// Game seconds until the next water and fuel trickle in Update; each trigger adds the
    /// frequency back instead of resetting, so overshoot carries into the next period.
    /// </summary>
    public float stateUpdateCountdown = 0;

    /// <summary>
    /// Set in LoadDef as the inverse of HasDynamicInventory; when true, slots come from
    /// InitializeFixedItemSlots and are never rebuilt from a recipe.
    /// </summary>
    [NonSerialized]
    public bool areInventorySlotsFixed;
    /// <summary>
    /// bonusProductionRate is the upgrade-derived base; currentBonusProductionRate is rebuilt from
    /// it by RecalcBonusProductionRate on each speed query.
    /// </summary>
    public float bonusProductionRate;
    public float currentBonusProductionRate;

    /// <summary>
    /// Element progress values stay null until loaded or created; every use checks for null, so a
    /// null value means that element has no effect on this building.
    /// </summary>
    public ProgressValue progressValueFire;
    public ProgressValue progressValueWater;
    public ProgressValue progressValueEarth;
    public ProgressValue progressValueAir;
    public ProgressValue progressValueSteam;

    /// <summary>
    /// Kept free of duplicates by SetOverlayLink; RemoveFromGame removes every overlay in it along
    /// with the building.
    /// </summary>
    public List<Structure> linkedOverlayStructures;

    public PowerProducer powerProducer;
    public PowerConsumer powerConsumer;

    public List<GridPos> linkedPositions;
    public int linkedPositionCount;

    //Building-type-specific data
    public bool isMultiRecipeConsumer;

    /// <summary>
    /// True only while OnCreatedFromCursor runs CalcMetadata, linking and overlay scanning.
    /// </summary>
    [NonSerialized]
    public bool isCreatingFromCursor;

    public PropertyItem<ItemType> itemFilter;

    /// <summary>
    /// ItemsAccepted and PriorityItemsRequested return these lists themselves, so callers see them
    /// change when they are recalculated.
    /// </summary>
    public List<ItemType> acceptedGoodsCache;
    public List<ItemType> priorityGoodsCache;

    public bool isAffectedByHappiness;

    /// <summary>
    /// isInactive is derived by CalcInactiveState from workersAssigned and WorkerCapMax.
    /// </summary>
    public int workersAssigned;
    public bool isInactive;

    private bool canAbsorbWater;

    /// <summary>
    /// Example: upgradeLevel 2 yields the building label followed by " Lv3"; level 0 adds nothing.
    /// </summary>
    public override string Title()
    {
        string label = "";
        if (upgradeLevel > 0)
        {
            label = " Lv" + (upgradeLevel + 1);
        }

        return TextDisplay.LabelForBuilding(type) + label;
    }

    /// <summary>
    /// A footprintOverride of 1 means the single-tile footprint from LocalBuildFootprint; any other
    /// value means the 3x3 one, which the 3.2 box covers with a small margin.
    /// </summary>
    public override Vector3 CubeHighlightSize()
    {
        BuildingDef def = Data.GetBuildingDef(type);

        if (def.footprintOverride == 1)
        {
            return new Vector3(1, 1, 1);
        }
        else
        {
            return new Vector3(3.2f, 1, 3.2f);
        }
    }

    public override Vector3 HighlightOffset()
    {
        return new Vector3(5.5f, 0.75f, 1f);
    }

    /// <summary>
    /// The lists are created here, before any load or cursor setup, so SetOverlayLink and the cache
    /// rebuilds never meet a null list.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        linkedOverlayStructures = new List<Structure>();

        acceptedGoodsCache = new List<ItemType>();
        priorityGoodsCache = new List<ItemType>();
    }

    /// <summary>
    /// Uses this.type, not the argument, for the fixed-slot flag; both callers assign type before
    /// calling. A type with no definition skips ConfigureBuilding but still gets the flag and the
    /// expansion setting.
    /// </summary>
    public void LoadDef(BuildingType type)
    {
        if (Data.Instance.buildingDefinitions.TryGetValue(type, out BuildingDef def))
        {
            def.ConfigureBuilding(this);
        }

        areInventorySlotsFixed = !HasDynamicInventory(this.type);

        inventory.canExpand = false; //Don't use the basic init expansion for buildings, we'll configure slots explicitly
    }

    /// <summary>
    /// Builds the save record that LoadFromData reads back; property keys here must match the ones
    /// read there.
    /// </summary>
    public virtual BuildingData GetData()
    { //Return data for saving the object

        BuildingData data = new BuildingData();

        data.targetID = targetID;

        data.upgradeLevel = upgradeLevel;

        // A construction site saves the building it will become, with isConstruction flagging it
        // as a site.
        if (type == BuildingType.Construction)
        {
            Construction c = (Construction)this;
            data.type = c.pendingBuildingType;
            data.isConstruction = "1";
        }
        else
        {
            data.type = type;
        }

        // Worker counts are stored only for types that take workers; on load a missing key gives
        // such types 1 worker.
        if (WorkerCapMax(type) > 0)
        {
            data.AddInt("workersAssigned", workersAssigned);
        }

        data.facingDir = facingDir;

        if (activeRecipeType != RecipeType.None)
        {
            data.activeRecipe = activeRecipeType.ToString();
        }

        if (null != currentlyProducingRecipe)
        {
            data.recipeInstance = new RecipeInstanceData(currentlyProducingRecipe);
        }

        // The four element keys match the TryLoadElementValue calls in LoadFromData; steam is
        // saved and loaded on its own because ProgressValueForElement has no steam case.
        if(progressValueFire != null) { data.AddFloat("StatusFire", progressValueFire.currentValue); }
        if(progressValueWater != null) { data.AddFloat("StatusWater", progressValueWater.currentValue); }
        if(progressValueEarth != null) { data.AddFloat("StatusEarth", progressValueEarth.currentValue); }
        if(progressValueAir != null) { data.AddFloat("StatusAir", progressValueAir.currentValue); }

        if(progressValueSteam != null) { data.AddFloat("StatusSteam", progressValueSteam.currentValue); }

        // Stored as the enum name and parsed back with PropertyList.TryLoadEnumFromString.
        data.productionState = productionState.ToString();

        data.inventory = inventory.itemSlotList.itemSlots;

        if (itemFilter != null)
        {
            data.AddItem("itemFilter", itemFilter.value);
        }

        return data;
    }

    public override GridPos TargetPos()
    {
        return block.Position;
    }

    /// <summary>
    /// The order matters. Slots are restored before LoadDef so the definition configures a filled
    /// inventory. The recipe instance is restored before CalcProductionTime, and workersAssigned
    /// before CalcInactiveState. Production is not restarted here; FinalizeLoad rechecks blocked
    /// and starved buildings once everything is loaded.
    /// </summary>
    public virtual void LoadFromData(BuildingData data)
    {
        type = data.type;

        inventory.InitializeFromSlots(data.inventory);

        LoadDef(data.type);

        //Would probably be more appropriate to handle this in the building def
        foreach(ItemSlot s in inventory.itemSlotList.itemSlots)
        {
            if(s.designatedItemType == ItemType.FilterFuel || s.designatedItemType == ItemType.FilterSchoolKnowledge)
            {
                s.isFilterConversion = true;
                if (s.filledItemType != ItemType.None && s.filledItemType != s.designatedItemType)
                {
                    s.filledItemType = s.designatedItemType;
                }
            }
        }

        // With this debug flag set, every Market slot is loaded as an Input slot whatever type was
        // saved.
        if(DebugCommands.betaFlagSwitchMarketsToInput && type == BuildingType.Market)
        {
            foreach(ItemSlot s in inventory.itemSlotList.itemSlots)
            {
                s.type = SlotType.Input;
            }
        }

        if (data.productionState != null)
        {
            PropertyList.TryLoadEnumFromString(data.productionState, ref productionState);
        }

        bool purgeInvalidProduction = false;
        // Enum.IsDefined guards Enum.Parse, which would throw on a name RecipeType lacks. The
        // recipe is also ignored unless this building type can run it, and it is applied without
        // slot reconfiguration because the saved slots are already in place.
        if (data.activeRecipe != null && Enum.IsDefined(typeof(RecipeType), data.activeRecipe))
        {
            RecipeType debugRecipeType = (RecipeType)Enum.Parse(typeof(RecipeType), data.activeRecipe);
            if (PotentialRecipeTypesForBuilding(type).Contains(debugRecipeType))
            {
                SetActiveRecipe(debugRecipeType, false);
            }


        }

        // This branch only writes diagnostics; no recipe instance is rebuilt from
        // currentlyProducedRecipe.
        if (data.currentlyProducedRecipe != null)
        {
            Debug.Log("--Found legacy recipe on " + this + ":" + data.currentlyProducedRecipe);
            Debug.Log("  Prod state:" + productionState);
            Debug.Log("  Prod progress:" + data.productionProgress);
            Debug.Log("  Active recipe:" + activeRecipe);

                Debug.Log(this + "CONVERT activate from curProducted " + data.currentlyProducedRecipe);
                Debug.Log("  Derived rec: " + currentlyProducingRecipe);
                Debug.Log("    After derived activation state: " + productionState);
        }
        else if (data.recipeInstance != null || activeRecipe != null)
        {
            // A saved instance is kept only if this building type lists its recipe; otherwise the
            // purge below clears it and the production state once the other fields are loaded.
            if (data.recipeInstance != null)
            {
                if (PotentialRecipeTypesForBuilding(type).Contains(data.recipeInstance.type))
                {
                    currentlyProducingRecipe = data.recipeInstance.ToScriptableObject();
                }
                else
                {
                    purgeInvalidProduction = true;
                }
            }
        }

        // Applied after the recipe so that Pasture and Mine bonus rates are set before
        // CalcProductionTime and the first speed query.
        SetUpgradeLevel(data.upgradeLevel);

        // Example: a Forge saved without the key loads with 1 worker. A School saved under an
        // older game version with 0 workers is raised to 1.
        if (!data.HasProperty("workersAssigned"))
        {
            if(WorkerCapMax(type) > 0)
            {
                this.workersAssigned = 1;
            }
        }
        else
        {
            this.workersAssigned = data.IntProperty("workersAssigned");
            //If you're who started out with 0 Schools, start the School with 1 workers
            if (GameManager.Instance.lastSavedVersion < StartupManager.GameVersionFloat && type == BuildingType.School && this.workersAssigned == 0)
            {
                this.workersAssigned = 1;
            }
        }

        if (purgeInvalidProduction)
        {
            productionState = ProductionState.None;
            if (null != currentlyProducingRecipe)
            {
                GameObject.Destroy(currentlyProducingRecipe);
            }
            currentlyProducingRecipe = null;

        }

        CalcProductionTime();

        CalcInactiveState();

        TryLoadElementValue(data, "StatusFire", ItemType.PurifiedFire);
        TryLoadElementValue(data, "StatusWater", ItemType.PurifiedWater);
        TryLoadElementValue(data, "StatusEarth", ItemType.PurifiedEarth);
        TryLoadElementValue(data, "StatusAir", ItemType.PurifiedAir);

        // Steam is created on demand with SteamConnector.displayedSteamProgressType, since
        // CreateProgressValueForElement covers only the four purified elements.
        if (data.HasProperty("StatusSteam"))
        {
            if (progressValueSteam == null)
            {
                progressValueSteam = new ProgressValue(SteamConnector.displayedSteamProgressType);
            }
            progressValueSteam.currentValue = data.FloatProperty("StatusSteam");
        }

        // The filter value is restored only when the building definition has already created
        // itemFilter.
        if (data.HasProperty("itemFilter") && itemFilter != null)
        {
            itemFilter.InitializeValue(data.ItemForProperty("itemFilter"));
        }

        // Runs last so the caches reflect the final recipe, inventory and filter.
        RecalculateInventoryMetadata();
    }

    /// <summary>
    /// Leaves the value untouched when the key is absent; elementType must be one of the four
    /// purified elements, the only ones with storage here.
    /// </summary>
    public void TryLoadElementValue(BuildingData data, string key, ItemType elementType)
    {
        if (data.HasProperty(key))
        {
            ProgressValue v = ProgressValueForElement(elementType);
            if (v == null)
            {
                v = CreateProgressValueForElement(elementType);
            }
            v.currentValue = data.FloatProperty(key);
        }
    }

    /// <summary>
    /// Clears both the template and the instance, unlike the per-cycle reset in CompleteProduction,
    /// which keeps activeRecipe for the next cycle.
    /// </summary>
    public void StopProduction()
    {
        productionState = ProductionState.None;
        activeRecipe = null;
        if (null != currentlyProducingRecipe)
        {
            GameObject.Destroy(currentlyProducingRecipe);
        }
        currentlyProducingRecipe = null;

        activeRecipeType = RecipeType.None;
        OnActiveRecipeChanged();
    }

    /// <summary>
    /// Refreshes the goods caches and marks the save file stale, so a recipe change is always
    /// saved.
    /// </summary>
    public void OnActiveRecipeChanged()
    {
        RecalculateInventoryMetadata();
        GameManager.Instance.isSaveFileStale = true;
    }

    /// <summary>
    /// Checks run in a fixed order: no template stops everything, then shared resources, then the
    /// diffuser packet case, then per-item inputs. Gold entries are skipped here because
    /// ConsumeActiveRecipeInputs takes gold from the player. Example: a recipe needing 2 of an item
    /// with 1 in inventory sets InputStarved and consumes nothing.
    /// </summary>
    public virtual void CalcProductionState()
    {
        if (activeRecipe == null)
        {
            StopProduction();
            return;
        }

        if (!GameManager.Instance.HasSharedResourcesForRecipe(activeRecipe.type))
        {
            productionState = ProductionState.InputStarved;
            return;
        }

        // The first conveyor that has reached its target on a node whose overlay is a ManaDiffuser
        // linked to this building supplies the input.
        if (activeRecipeType == RecipeType.DiffuseManaPipeItem)
        {
            // The input is a packet stopped on the linked diffuser, and the output its element.
            AutoMover packet = AgentManager.Instance.conveyors.Find(c => c.moveState == MoveState.ReachedTarget
                && c.occupiedNode.GetOverlayStructure() is ManaDiffuser d && d.linkedBuilding == this);
            if (null == packet)
            {
                productionState = ProductionState.InputStarved;
                return;
            }
            // Production begins first so the instance exists. Its first output is then replaced by
            // one unit of whatever the packet carries, and the packet is removed.
            ConsumeAndBeginProduction();
            currentlyProducingRecipe.outputs[0] = new ItemCount(packet.inventory.AnyItem(), 1);
            packet.RemoveFromGame(true);
            return;
        }

        // CountFilter lets filter inputs such as FilterFuel match any concrete member held in
        // inventory.
        for (int i = 0; i < activeRecipe.cachedInput.Count; i++)
        {
            ItemCount ic = activeRecipe.cachedInput[i];
            if (ic.itemType == ItemType.Gold)
            {
                continue;
            }
            if (inventory.CountFilter(ic.itemType) < ic.count)
            {
                productionState = ProductionState.InputStarved;
                return;
            }
        }

        ConsumeAndBeginProduction();
    }

    /// <summary>
    /// Returns a new list on every call, so callers may change it freely. Types with no case get an
    /// empty list, which IsPowerAccepter and CanAbsorbWater read as having no recipes.
    /// </summary>
    public static List<RecipeType> PotentialRecipeTypesForBuilding(BuildingType type)
    {
        List<RecipeType> list = new List<RecipeType>();
        switch (type)
        {
            case BuildingType.Lodge:
                list.Add(RecipeType.UpgradeHouse);
                list.Add(RecipeType.BuyGoods);
                break;
            case BuildingType.Forge:
                list.Add(RecipeType.SmeltIronPlate);
                list.Add(RecipeType.SmeltIronWheel);
				list.Add(RecipeType.SmeltGear);
				list.Add(RecipeType.MakeSteamPipe);
				break;
			case BuildingType.EnchantedForge:
				list.Add(RecipeType.SmeltPurifiedMana);
				list.Add(RecipeType.SmeltPurifiedFire);
				list.Add(RecipeType.SmeltPurifiedWater);
				list.Add(RecipeType.SmeltPurifiedEarth);
				list.Add(RecipeType.SmeltPurifiedAir);
				break;
            case BuildingType.Diffuser:
                list.Add(RecipeType.DiffuseManaPipeItem);
                break;
            case BuildingType.Packager:
                list.Add(RecipeType.Package);
                list.Add(RecipeType.Unpackage);
                break;
            case BuildingType.Crusher:
                list.Add(RecipeType.ExtractGemShards);
                break;
            case BuildingType.SteamPowerPlant:
                list.Add(RecipeType.GenerateSteamPower);
                break;
            case BuildingType.MachineShop:
                list.Add(RecipeType.MakeConveyorBelt);
                break;
            case BuildingType.Mine:
                list.Add(RecipeType.UpgradeMine);
                list.Add(RecipeType.ProduceMineOutput);
                break;
            case BuildingType.Recharger:
                list.Add(RecipeType.RechargeElement);
				break;
			case BuildingType.Teleporter:
				list.Add(RecipeType.Teleport);
                break;
            case BuildingType.Base:
				list.Add(RecipeType.UpgradeBase);
				break;
			case BuildingType.Bakery:
				list.Add(RecipeType.BakeBread);
                list.Add(RecipeType.MakeRemedy);
                list.Add(RecipeType.MakePotion);
                break;
			case BuildingType.Enchanter:
				list.Add(RecipeType.MakeManaPipe);
				list.Add(RecipeType.MakeWard);
                list.Add(RecipeType.MakeElixer);
                list.Add(RecipeType.MakeConveyorBeltMagic);
                list.Add(RecipeType.MakeEnchantedBook);
                list.Add(RecipeType.MakeOmniStone);
                break;
			case BuildingType.Incinerator:
				list.Add(RecipeType.Incinerate);
				break;
			case BuildingType.Void:
				list.Add(RecipeType.VoidItem);
				break;
			case BuildingType.StoneMason:
                list.Add(RecipeType.CutStone);
                break;
            case BuildingType.RailDepot:
                list.Add(RecipeType.MakeRailTile);
                break;
            case BuildingType.LumberMill:
                list.Add(RecipeType.SawPlank);
                list.Add(RecipeType.MakePaper);
                break;
            case BuildingType.School:
                // The School list depends on a global flag, so its recipes can differ between
                // sessions with different settings.
                if (GameManager.useGenericFlexibleResearch)
                {
                    list.Add(RecipeType.ResearchConvertPaper);
                    list.Add(RecipeType.ResearchConvertBooks);
                }
                else
                {
                    list.AddRange(Research.ResearchRecipes());
                }
                break;
            case BuildingType.GrainMill:
                list.Add(RecipeType.GrindFlour);
                list.Add(RecipeType.GrindAnimalFeed);
                break;
            case BuildingType.Extractor:
                list.Add(RecipeType.ExtractMana);
                break;
            case BuildingType.Farm:
                list.Add(RecipeType.GrowGrain);
                list.Add(RecipeType.GrowGrainAdvanced);
                list.Add(RecipeType.GrowHerbs);
                break;
            case BuildingType.Forester:
                list.Add(RecipeType.ProduceWood);
                break;
			case BuildingType.Workshop:
				list.Add(RecipeType.MakeWoodWheel);
				list.Add(RecipeType.MakeCloth);
                list.Add(RecipeType.MakeBook);
                list.Add(RecipeType.MakeConveyorBeltCloth);
                list.Add(RecipeType.MakeOutfit);
                break;
            case BuildingType.Pasture:
                list.Add(RecipeType.UpgradePasture);
                list.Add(RecipeType.FarmWool);
                list.Add(RecipeType.FarmLeather);
                break;
            case BuildingType.Market:
                list.Add(RecipeType.UpgradeMarket);
                break;
            case BuildingType.Well:
                list.Add(RecipeType.DrawWater);
                break;
        }
        return list;
    }

    /// <summary>
    /// Decides, by recipe category, whether a finished cycle can hand out its result. DefaultItem
    /// needs inventory space, Agent needs a spawn position, and ExtractMana needs a free pipe node.
    /// The ExtractMana test is reached only when that recipe is in neither of the other two
    /// categories, and it expects a ManaProducer overlay in linkedOverlayStructures.
    /// </summary>
    protected virtual ProductionBlockReason IsCurrentRecipeOutputBlocked()
    {
        if (null == currentlyProducingRecipe)
        {
            Debug.LogWarning("null current rec on " + this + " " + targetID);
            return ProductionBlockReason.NoRecipe;
        }

        if (currentlyProducingRecipe.category == RecipeCategory.DefaultItem)
        {
            //Check for space in inventory
            if (!inventory.HasSpaceForProductionOutput(currentlyProducingRecipe.outputs))
            {
                return ProductionBlockReason.NoInventorySpaceForOutput;
            }


        } else if(currentlyProducingRecipe.category == RecipeCategory.Agent)
        {
            //Check for space on the map to spawn agent
            if (null == AvailableSpawnPos(currentlyProducingRecipe.outputs[0].itemType))
            {
                return ProductionBlockReason.NoValidOutputNode;
            }
        } else if(currentlyProducingRecipe.type == RecipeType.ExtractMana)
        {
            //The packet needs a free pipe node at the mana producer
            NavData node = NavManager.Instance.GetData(linkedOverlayStructures.Find(s => s.type == StructureType.ManaProducer).block.Position);
            if (null == node || node.isOccupied)
            {
                return ProductionBlockReason.NoValidOutputNode;
            }
        }

        return ProductionBlockReason.None;
    }

    /// <summary>
    /// The base building never shows an alert; subclasses override this with their own tests.
    /// </summary>
    public virtual void TestAlertState()
    {
        SetEntityAlertState(EntityAlertType.None);
    }

    /// <summary>
    /// Highlight lines update even while paused; everything after the pause check runs on game
    /// time. OutputFull is not retried here, only OuputTempBlocked; OutputFull waits for an
    /// inventory change.
    /// </summary>
    protected virtual void Update()
    {
        UpdateHighlight();

        if (TimeManager.isPaused)
        {
            return;
        }

        if (productionState == ProductionState.Producing)
        {
            // A Producing state without an instance cannot advance, so it is reset to a clean
            // stop.
            if (null == currentlyProducingRecipe)
            {
                StopProduction();
                return;
            }

            IncrementProduction();
            if (currentlyProducingRecipe.progress >= 1f)
            {
                TryCompleteProduction();
            }
        }
        else if (productionState == ProductionState.OuputTempBlocked)
        {
            TryCompleteProduction();
        }

        // Steam output is reassigned every frame from the state, so the plant offers 400 only
        // while producing and 0 as soon as it stalls.
        if(type == BuildingType.SteamPowerPlant)
        {
            // Set every frame: only a producing plant offers steam.
            powerProducer.potentialOutput = productionState == ProductionState.Producing ? 400 : 0;
        }

        if (occupantManager != null && occupantManager.hasInhabitants)
        {
            ProcessInhabitants();
        }

        // Example: with a frequency of f and a countdown of -0.02 after this frame, the next
        // trickle comes at f - 0.02.
        stateUpdateCountdown -= TimeManager.deltaGameTime;
        if (stateUpdateCountdown <= 0)
        {
            stateUpdateCountdown += Data.BuildingAutoOutputFrequency;

            // Trickles only run while a recipe is active, so an idle building does not fill with
            // water or fuel.
            if (activeRecipe != null)
            {
                // A water-adjacent building whose recipes can take water gains 1 Water per tick
                // into an input slot with room.
                if (canAbsorbWater && isWaterAdjacent)
                {
                    if (inventory.HasSpaceForItem(ItemType.Water, 1, SlotFilter.InputOnly))
                    {
                        inventory.AddItem(ItemType.Water, 1, SlotFilter.InputOnly);
                        OnInventoryChanged();
                    }
                }

                // Stored water element buys one Water unit per tick at
                // WaterManaConsumedPerWaterUnit. Example: with a cost of 1 and a value of 2.5, one
                // unit is added and 1.5 remains for later ticks.
                if (progressValueWater != null && progressValueWater.currentValue >= Data.WaterManaConsumedPerWaterUnit && inventory.HasSpaceForItem(ItemType.Water, 1, SlotFilter.InputOnly))
                {
                    inventory.AddItem(ItemType.Water, 1, SlotFilter.InputOnly);
                    OnInventoryChanged();
                    progressValueWater.currentValue -= Data.WaterManaConsumedPerWaterUnit;
                }

                // The same exchange for fire: stored fire element becomes one FilterFuel unit per
                // tick at FireManaConsumedPerFuelUnit.
                if (progressValueFire != null && progressValueFire.currentValue >= Data.FireManaConsumedPerFuelUnit && inventory.HasSpaceForItem(ItemType.FilterFuel, 1, SlotFilter.InputOnly))
                {
                    inventory.AddItem(ItemType.FilterFuel, 1, SlotFilter.InputOnly);
                    OnInventoryChanged();
                    progressValueFire.currentValue -= Data.FireManaConsumedPerFuelUnit;
                }
            }
        }

        // Runs every frame as well as on inventory changes, so output keeps flowing once a belt
        // frees up.
        CheckAutoPathOutput();
    }

    //Buildings are permanent, so instead of adding and removing preview lines on selection and de-selections,
    //we'll just update them each frame
    protected void UpdateHighlight()
    {
        if (isSelected || isHighlighted)
        {
            int index = 0;
            for (int i = 0; i < AgentManager.Instance.agents.Count; i++)
            {
                ItemAgent i2 = AgentManager.Instance.agents[i];

                if (null != i2.targetTransformStart && null != i2.targetTransformEnd)
                {
                    if (i2.targetTransformStart == transform || i2.targetTransformEnd == transform)
                    {
                        PreviewLine l = GetPreviewLine(index);
                        l.SetArc(i2.targetTransformStart.position, i2.transform.position, i2.targetTransformEnd.position);

                        index++;
                    }
                }
            }

            RemovePreviewLinesAbove(index);
        }
        else
        {
            RemovePreviewLinesAbove(0);
        }
    }

    /// <summary>
    /// On a block, progress is held at exactly 1 so the cycle finishes immediately once unblocked.
    /// Missing output space sets OutputFull, which waits for an inventory change; a missing output
    /// node sets OuputTempBlocked, which Update retries every frame.
    /// </summary>
    protected virtual void TryCompleteProduction()
    {
        ProductionBlockReason blockReason = IsCurrentRecipeOutputBlocked();
        if (blockReason != ProductionBlockReason.None)
        {
            currentlyProducingRecipe.progress = 1f;

            if (blockReason == ProductionBlockReason.NoRecipe)
            {
                StopProduction();
            }
            else if (blockReason == ProductionBlockReason.NoInventorySpaceForOutput)
            {
                productionState = ProductionState.OutputFull;
            }
            else if (blockReason == ProductionBlockReason.NoValidOutputNode)
            {
                productionState = ProductionState.OuputTempBlocked;
            }

            return;
        }

        CompleteProduction();
    }

    //Base functionality assumed that there are no changes in required input during a given production cycle
    //May need to override this for buildings that auto-adjust to a wider range of target recipes, like enchanter
    protected void CompleteProduction()
    {
        // OnCrafted runs while the instance still exists, since it reads the outputs and category.
        OnCrafted(currentlyProducingRecipe);

        // One-off recipes clear the active recipe entirely. Repeating recipes drop only the
        // instance and return to None, so the OnInventoryChanged call below starts the next cycle
        // through CheckForInternalRecipeActivation.
        if (null == currentlyProducingRecipe || Crafting.GetRecipe(currentlyProducingRecipe.type).isOneOff)
        {
            StopProduction();
        }
        else
        {
            productionState = ProductionState.None;
            if (null != currentlyProducingRecipe)
            {
                GameObject.Destroy(currentlyProducingRecipe);
            }
            currentlyProducingRecipe = null;
        }

        OnInventoryChanged();
    }

    /// <summary>
    /// Example: a crafting time of 4 and a bonus of 0.5 give a speed of 0.25 + 0.125 = 0.375 per
    /// game second, so a cycle takes about 2.67 seconds.
    /// </summary>
    protected virtual void IncrementProduction()
    {
        if (null == currentlyProducingRecipe)
        {
            Debug.Log("!!! NULL PROD RECIPE ON " + this + " active " + activeRecipe);
            return;
        }

        float modifier = TimeManager.deltaGameTime * ProductionSpeed();
        currentlyProducingRecipe.progress += modifier;

        // Air and earth drain only while producing. The test is made before subtracting, so one
        // last frame can take the value a little below zero, after which both the drain and its
        // speed bonus stop.
        if (progressValueAir != null && progressValueAir.currentValue > 0)
        {
            progressValueAir.currentValue -= TimeManager.deltaGameTime * Data.AirManaDepletionRate;
        }

        if (progressValueEarth != null && progressValueEarth.currentValue > 0)
        {
            progressValueEarth.currentValue -= TimeManager.deltaGameTime * Data.EarthManaDepletionRate;
        }

        if (progressValueSteam != null)
        {
            progressValueSteam.ModifyValue(-TimeManager.deltaGameTime * Data.SteamDepletionRate);
        }
    }

    /// <summary>
    /// Empty hook; Update calls it only when an occupant manager reports inhabitants.
    /// </summary>
    protected virtual void ProcessInhabitants()
    {
    }

    /// <summary>
    /// Caches water adjacency for the current position and facing, and whether any recipe can use
    /// water; the Update trickle reads both.
    /// </summary>
    public virtual void CalcMetadata()
    {
        isWaterAdjacent = BlockManager.Instance.IsWaterAdjacent(this.block.Position, type, facingDir);

        canAbsorbWater = CanAbsorbWater(type);
    }

    /// <summary>
    /// Any building type that lists at least one potential recipe counts as accepting power.
    /// </summary>
    public static bool IsPowerAccepter(BuildingType t)
    {
        return PotentialRecipeTypesForBuilding(t).Count > 0;
    }

    /// <summary>
    /// Order matters because air and earth each add 1 plus the running total, which doubles it and
    /// adds 1. Example: base 0 with 3 workers gives 0.5; power of 200 requested at fulfillment 0.5
    /// adds 1.0 for 1.5; air makes it 4.0, earth 9.0, and steam adds 0.5 for 9.5.
    /// </summary>
    public void RecalcBonusProductionRate()
    {
        currentBonusProductionRate = bonusProductionRate;

        if (isAffectedByHappiness)
        {
            currentBonusProductionRate += GameManager.Instance.happinessProductionMultiplier;
        }

        if (workersAssigned > 1)
        {
            currentBonusProductionRate += .25f * (workersAssigned - 1);
        }

        if (powerConsumer != null)
        {
            float powerBonusMultiplier = .01f; //Every 100 power units is +1x speed
            currentBonusProductionRate += powerConsumer.inputRequested * powerBonusMultiplier * powerConsumer.FinalFulfillment();
        }

        if (progressValueAir != null && progressValueAir.currentValue > 0)
        {
            currentBonusProductionRate += 1f + currentBonusProductionRate;
        }

        if (progressValueEarth != null && progressValueEarth.currentValue > 0)
        {
            currentBonusProductionRate += 1f + currentBonusProductionRate;
        }

        if (progressValueSteam != null && progressValueSteam.currentValue > 0)
        {
            currentBonusProductionRate += .5f;
        }
    }

    /// <summary>
    /// Inactive buildings return 0, so progress freezes. A crafting time of 0 returns 1 and skips
    /// bonuses; otherwise the speed is (1/time) multiplied by (1 + bonus).
    /// </summary>
    public virtual float ProductionSpeed()
    {
        if(isInactive)
        {
            return 0;
        }
        if (baselineProductionTime == 0)
        {
            return 1;
        }

        // The bonus is rebuilt on every call, which happens every producing frame, so changes in
        // workers, power or elements take effect immediately.
        RecalcBonusProductionRate();

        float speed = (1f / baselineProductionTime);
        return speed + speed * currentBonusProductionRate;
    }

    /// <summary>
    /// These types have their links recomputed for the whole type rather than for the single new
    /// building, both when placed and when removed.
    /// </summary>
    public static bool LinkOnlyToClosest(BuildingType type)
    {
        switch (type)
        {
            case BuildingType.Farm:
            case BuildingType.Well:
            case BuildingType.Forester:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Sets up a newly placed building in order: definition, fixed slots, default recipe, first
    /// production attempt, caches, placement metadata, links, adjacent mana consumers and alert
    /// state. workersAssigned is set last from the building cost.
    /// </summary>
    public virtual void OnCreatedFromCursor(BuildingType createdType)
    {
        type = createdType;

        LoadDef(createdType);

        if (areInventorySlotsFixed)
        {
            //ItemSlots for a few types of building are fixed regardless of the active recipe.
            //Initialize them to a valid
            InitializeFixedItemSlots();
        }

        // Picks a recipe before TryBeginProduction so the building can start at once if inputs are
        // already present.
        SelectDefaultRecipe();

        TryBeginProduction();
        RecalculateInventoryMetadata();

        //Set this before calculating metadata(s) so we don't check for depenedencies
        isCreatingFromCursor = true;

        CalcMetadata();

        if (LinkOnlyToClosest(createdType))
        {
            BuildingManager.Instance.LoadBuildingConnected(createdType);
        }
        else
        {
            BuildingManager.Instance.LoadBuildingConnected(this);
        }

        //To check for overlays, we need to check that foundation block of a building is on the same Y level as 
        //the overlay. We need to check foundation positions because some buildings 
        //are multi-tile and positioned at the center - so we need to check all positions we're occupying
        //While checking we also end up checking the foundation position of the current block
        //But it's harmless. I'm too lazy to make a different method. 
        foreach (GridPos p in FoundationPositions(type, this.block.Position, facingDir))
        {

            if (p.y != this.block.Position.y)
                continue;

            GridPos checkp = new GridPos(p.x, GridPos.logicLayer, p.z);

            Block block = BlockManager.Instance.GetBlock(checkp);

            //There's nominally only one type of building that places overlays that are consumers, so
            //we're hardcoding that condition for now. But that requirement could be expanded, so we're
            //covering for it here with a more thorough check
            if (block != null && null != block.overlayStructure && Structure.IsManaConsumer(block.overlayStructure.type))
            {
                ManaConsumer mc = (ManaConsumer)block.overlayStructure;

                mc.LinkBuilding(this);
            }

        }

        TestAlertState();

        isCreatingFromCursor = false;

        // The starting worker count equals the number of UtilityPopulationSize entries in the
        // building cost.
        ItemList costList = Crafting.CostForBuilding(type);
        workersAssigned = costList.Count(ItemType.UtilityPopulationSize);
    }

    /// <summary>
    /// Picks the first available recipe that is not manually triggered and reconfigures slots for
    /// it; if every available recipe is manual, no recipe is set.
    /// </summary>
    public virtual void SelectDefaultRecipe()
    {
        List<RecipeType> types = AvailableRecipeTypes();
        if (types.Count > 0)
        {
            foreach (RecipeType type in types)
            {
                Recipe r = Crafting.GetRecipe(type);
                if (r.isManuallyTriggered == false)
                {
                    SetActiveRecipe(type, true);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Wells use a one-tile site; every other type gets a 3x3 site.
    /// </summary>
    public static Vector3 ConstructionSize(BuildingType type)
    {
        switch (type)
        {
            default:
                return new Vector3(3, .2f, 3);
            case BuildingType.Well:
                return new Vector3(1, .2f, 1);
        }
    }

    /// <summary>
    /// All house tiers and the Lodge share one prefab. An unlisted type logs a warning and returns
    /// null, so callers must handle null.
    /// </summary>
    public static GameObject PrefabForBuilding(BuildingType type)
    {
        switch (type)
        {
			case BuildingType.Bakery:
				return PrefabManager.Instance.bakery;
			case BuildingType.Barn:
                return PrefabManager.Instance.barn;
            case BuildingType.Base:
                return PrefabManager.Instance.baseBuilding;
            case BuildingType.Construction:
                return PrefabManager.Instance.construction;
            case BuildingType.Crate:
				return PrefabManager.Instance.crate;
			case BuildingType.Crusher:
				return PrefabManager.Instance.crusher;
			case BuildingType.Diffuser:
				return PrefabManager.Instance.diffuser;
			case BuildingType.Enchanter:
				return PrefabManager.Instance.enchanter;
			case BuildingType.Extractor:
                return PrefabManager.Instance.extractor;	
			case BuildingType.Farm:
				return PrefabManager.Instance.farmPrefab;
			case BuildingType.Forester:
				return PrefabManager.Instance.foresterPrefab;
			case BuildingType.Forge:
                return PrefabManager.Instance.foundry;
            case BuildingType.EnchantedForge:
                return PrefabManager.Instance.enchantedForge;
            case BuildingType.GrainMill:
                return PrefabManager.Instance.mill;
            case BuildingType.Incinerator:
                return PrefabManager.Instance.incinerator;
            case BuildingType.Infuser:
                return PrefabManager.Instance.infuser;
            case BuildingType.Lodge:
                return PrefabManager.Instance.housePrefab;
			case BuildingType.Mine:
				return PrefabManager.Instance.mine;
			case BuildingType.House2:
                return PrefabManager.Instance.housePrefab;
            case BuildingType.House3:
                return PrefabManager.Instance.housePrefab;
            case BuildingType.House4:
                return PrefabManager.Instance.housePrefab;
            case BuildingType.House5:
                return PrefabManager.Instance.housePrefab;
            case BuildingType.LumberMill:
				return PrefabManager.Instance.lumberMillPrefab;
			case BuildingType.Market:
                return PrefabManager.Instance.market;
            case BuildingType.MachineShop:
                return PrefabManager.Instance.machineShop;
            case BuildingType.Packager:
                return PrefabManager.Instance.packager;
            case BuildingType.Pasture:
				return PrefabManager.Instance.sheepPasturePrefab;
			case BuildingType.PowerGear:
				return PrefabManager.Instance.powerWheel;
			case BuildingType.RailDepot:
                return PrefabManager.Instance.railDepot;
			case BuildingType.Recharger:
				return PrefabManager.Instance.recharger;
			case BuildingType.School:
                return PrefabManager.Instance.school;
			case BuildingType.Silo:
				return PrefabManager.Instance.silo;
			case BuildingType.SteamPowerPlant:
				return PrefabManager.Instance.steamPowerPlant;
			case BuildingType.Stockpile:
				return PrefabManager.Instance.stockpile;
            case BuildingType.StoneMason:
                return PrefabManager.Instance.stoneMason;
            case BuildingType.Teleporter:
				return PrefabManager.Instance.teleporter;
			case BuildingType.TradingPost:
				return PrefabManager.Instance.tradingPost;
			case BuildingType.Well:
				return PrefabManager.Instance.well;
			case BuildingType.Garage:
				return PrefabManager.Instance.garage;
			case BuildingType.Void:
				return PrefabManager.Instance.voidBuilding;
			case BuildingType.Workshop:
				return PrefabManager.Instance.workshop;
            case BuildingType.ZipLine:
                return PrefabManager.Instance.zipLine;
        }

        Debug.LogWarning("!! Did not assign prefab for building " + type);
        return null;
    }

    /// <summary>
    /// CheckForInternalRecipeActivation may consume inputs, which calls this method again. By then
    /// the state is Producing, so the nested call does not start a second cycle.
    /// </summary>
    public override void OnInventoryChanged()
    {
        GameManager.Instance.tutorialManager.OnInventoryChanged(this);

        CheckForInternalRecipeActivation();
        CheckAutoPathOutput();

        base.OnInventoryChanged();

        // Shared-inventory buildings mark the shared totals stale and force the cursor to refresh
        // targets, because the carried item may now be accepted.
        if (inventory.usesSharedInventory)
        {
            GameManager.Instance.isSharedInventoryStale = true;
            //Recalc potential targets b/c player may be carrying item that this building can now accept
            CustomCursor.Instance.forceTargetRefresh = true;
        }

        TestAlertState();

        RecalculateInventoryMetadata();

    }

    //For inventory changes from an external party, like adding or removing items from storage buildings via agent
    public void CheckForExternalRecipeActivation()
    {
        if (productionState == ProductionState.InputStarved || productionState == ProductionState.None)
        {
            TryBeginProduction();
        }

    }

    //For inventory changes due to the building itself changing its inventory, like produce or consume
    //If in input starved state, begins a new cycle.
    //If in new state, started a new cycle.
    //Output full state doesn't change unless the inventory is re-set in external.
    public void CheckForInternalRecipeActivation()
    {
        //If we're in new or input starved, we can begin a new cycle
        if (productionState == ProductionState.InputStarved || productionState == ProductionState.OutputFull || productionState == ProductionState.None)
        {
            TryBeginProduction();
        }

    }

    /// <summary>
    /// Reads craftingTime from the recipe template for the instance type, so upgrades that change
    /// the template apply on the next call.
    /// </summary>
    public void CalcProductionTime()
    {
        if (null == currentlyProducingRecipe)
        {
            baselineProductionTime = 1;
        }
        else
        {
            baselineProductionTime = Crafting.GetRecipe(currentlyProducingRecipe.type).craftingTime;
        }
    }

    /// <summary>
    /// Producing with inputs is never interrupted. Producing with no inputs discards the cycle and
    /// starts a fresh one from zero. OutputFull only resumes Producing once output space exists,
    /// and since progress was held at 1 the next frame completes it.
    /// </summary>
    public virtual void TryBeginProduction()
    {
        if (productionState == ProductionState.Producing)
        {
            if (null == currentlyProducingRecipe)
            {
                Debug.LogError("Building in 'producing' state but no currently producing recipe");
            }

            //Don't interrupt this cycle
            if (null != currentlyProducingRecipe && currentlyProducingRecipe.inputs.Count > 0)
            {
                return;
            }

            if (null != currentlyProducingRecipe)
            {
                GameObject.Destroy(currentlyProducingRecipe);
            }
            currentlyProducingRecipe = null;
        }
        else if (productionState == ProductionState.OutputFull)
        {
            //If the slots are designated, make sure there's a slot that is designated to the type we
            //we're locked inside OutFull state for - if not we broke something somewhere, so bail
            if (null == currentlyProducingRecipe)
            {
                Debug.LogError("Was output full, but null recipe instance");
                StopProduction();
                return;
            }

            //Don't do anything if we're out-full still - we don't have a single step "remove" function for items
            //So we need to wait and double-check that there's space when starting the next cycle
            if (inventory.HasSpaceForProductionOutput(currentlyProducingRecipe.outputs))
            {
                productionState = ProductionState.Producing;
            }
            return;
        }

        // A leftover instance of a different recipe means the active recipe changed; dynamic slots
        // are rebuilt for the new recipe unless it is manually triggered.
        if(null != currentlyProducingRecipe && currentlyProducingRecipe.type != activeRecipeType && !areInventorySlotsFixed && 
            activeRecipeType != RecipeType.None && !activeRecipe.isManuallyTriggered)
        {
            inventory.ReconfigureSlotsFromRecipe(activeRecipe);
        }

        //Otherwise check inputs
        CalcProductionState();

        //If insufficient input, set input starved state
        if (productionState != ProductionState.Producing)
        {
            if (null != currentlyProducingRecipe)
            {
                GameObject.Destroy(currentlyProducingRecipe);
            }
            currentlyProducingRecipe = null;
        }
    }

    /// <summary>
    /// Production begins before consumption because ConsumeActiveRecipeInputs writes into the new
    /// instance's outputs for ExtractMana.
    /// </summary>
    protected void ConsumeAndBeginProduction()
    {
        BeginProductionOnActiveRecipe();
        ConsumeActiveRecipeInputs();
    }

    /// <summary>
    /// Starts a cycle whose inputs and outputs come from the caller. Gold is taken from the player
    /// and other items from sourceBuilding, which is notified once after all removals. Null inputs
    /// leave the instance with no inputs, remove nothing and skip sourceBuilding.
    /// </summary>
    protected virtual void ConsumeAndBeginProduction(List<ItemCount> inputs, List<ItemCount> outputs, Building sourceBuilding)
    {
        BeginProductionOnActiveRecipe();

        currentlyProducingRecipe.inputs.Clear();
        if (null != inputs)
        {
            currentlyProducingRecipe.inputs.AddRange(inputs);
        }

        currentlyProducingRecipe.outputs.Clear();
        if (null != outputs)
        {
            currentlyProducingRecipe.outputs.AddRange(outputs);
        }

        if (null != inputs)
        {
            for (int i = 0; i < inputs.Count; i++)
            {
                ItemCount ic = inputs[i];
                if (ic.itemType == ItemType.Gold)
                {
                    GameManager.Instance.ModifyPlayerResource(ItemType.Gold, -ic.count);
                }
                else
                {
                    sourceBuilding.inventory.RemoveItem(ic.itemType, ic.count);
                }
            }
            sourceBuilding.OnInventoryChanged();
        }
    }

    /// <summary>
    /// Needs a non-null activeRecipe; progress starts at 0 and the crafting time is refreshed for
    /// the new instance.
    /// </summary>
    void BeginProductionOnActiveRecipe()
    {
		productionState = ProductionState.Producing;
		currentlyProducingRecipe = RecipeInstance.Create(activeRecipe);
		currentlyProducingRecipe.progress = 0;
		CalcProductionTime();
	}

    /// <summary>
    /// Gold inputs are paid from player resources, and MinusGold keeps them out of the inventory
    /// subtraction.
    /// </summary>
    public virtual void ConsumeActiveRecipeInputs()
    {
        GameManager.Instance.SpendGoldFromList(activeRecipe.inputs);
        // For ExtractMana the element is recorded before Subtract, while the item is still in
        // inventory, so OnCrafted can later send a packet of it.
        if (activeRecipeType == RecipeType.ExtractMana)
        {
            // The cycle keeps the element it uses up: completion sends a packet of it (OnCrafted).
            currentlyProducingRecipe.outputs[0] = new ItemCount(inventory.AnyItem(), 1);
        }
        inventory.Subtract(activeRecipe.inputs.MinusGold());
        OnInventoryChanged();
    }

    public string Label()
    {
        return type.ToString();
    }

    /// <summary>
    /// Routes a finished cycle's result. Upgrades raise the level and then call OnUpgraded. Utility
    /// recipes output nothing, except ExtractMana when it is in that category, which sends a pipe
    /// packet. All other outputs are sorted item by item below.
    /// </summary>
    public virtual void OnCrafted(RecipeInstance craftedRecipe)
    {
        if (null == craftedRecipe)
        {
            Debug.LogError("Null recipe in OnCrafted in building " + this + " " + targetID);
            return;
        }

        //We don't do anything extra here when crafting agents - since they aren't actually items
        //the output will never go to our inventory, it's handled in AgentProduction.cs

        if (craftedRecipe.category == RecipeCategory.Upgrade)
        {
            SetUpgradeLevel(this.upgradeLevel + 1);
        }
        else if (craftedRecipe.category != RecipeCategory.Utility)
        {
            //A utility upgrade item type likely means we learned a new recipe - there's nothing to output
            //We already handled the upgrade consumption in upgrading the def
            foreach (ItemCount ic in craftedRecipe.outputs)
            {
                // The first matching branch wins for each output, so research, player-inventory
                // and gold routing take precedence over filters and normal inventory.
                if (Item.IsItemAgent(ic.itemType))
                {
                    //Agents aren't sent to destinations in the same way as items
                    //We'll handle them on successful completion of the recipe
                }
                else if (Item.IsConveyor(ic.itemType))
                {
                    //Conveyors aren't sent to destinations in the same way as items - 
                    //WE'll handle them on successful completion of the recipe
                }
                else if (Item.IsResearch(ic.itemType) && GameManager.researchAddedImmediately)
                {
                    //Research points sucked up immediately
                    GameManager.Instance.ModifyPlayerResource(ic.itemType, ic.count);
                }
                else if (inventory == GameManager.Instance._playerInventory)
                {
                    //Non-storage buildings that upgrade
                    GameManager.Instance.ModifyPlayerResource(ic.itemType, ic.count);
                }
                else if (craftedRecipe.category == RecipeCategory.Gold && ic.itemType == ItemType.Gold)
                {
                    //Market means you're directly collecting gold
                    GameManager.Instance.ModifyPlayerResource(ic.itemType, ic.count);
                } else if (Item.IsFilter(ic.itemType))
                {
                    Debug.Log("!CRAFTED FILTER: " + ic.itemType);
                    // A filter output yields a single random concrete item whatever its count; a
                    // result of None adds nothing.
                    ItemType resultItem = Item.RandomItemFromFilter(ic.itemType);
                    if (resultItem != ItemType.None)
                    {
                        inventory.AddItem(resultItem, 1, SlotFilter.ExcludeInput);
                    }
                } else
                {
                    // Output goes to non-input slots and is added only when at least one unit of
                    // capacity remains there.
                    int numer = Mathf.Min(ic.count, inventory.RemainingItemCapacity(ic.itemType, SlotFilter.ExcludeInput));
                    if (numer > 0)
                    {
                        inventory.AddItem(ic.itemType, ic.count, SlotFilter.ExcludeInput);
                    }
                }
            }
        }
        else if (craftedRecipe.type == RecipeType.ExtractMana)
        {
            // A packet of the element used up (ConsumeActiveRecipeInputs), fully charged, enters
            // the pipe at the linked mana producer and runs on its own.
            Structure producer = linkedOverlayStructures.Find(s => s.type == StructureType.ManaProducer);
            // Expects a ManaProducer in linkedOverlayStructures; the packet is created at its
            // position holding one unit of the recorded element.
            ManaPipeItem packet = (ManaPipeItem)AgentManager.Instance.CreateConveyor(ItemType.ManaPipeItem, producer.block.Position);
            packet.inventory.AddItem(craftedRecipe.outputs[0].itemType, 1, SlotFilter.None);
            packet.chargeRemaining = 1f;
            packet.ConfigureForInventory();
            packet.RunAutomatically();
        }

        if (craftedRecipe.category == RecipeCategory.Upgrade)
        {
            OnUpgraded(Crafting.GetRecipe(craftedRecipe.type));
        }

        // Manually triggered recipes retest alerts after each craft, since the building may now be
        // waiting on the player.
        if (Crafting.GetRecipe(craftedRecipe.type).isManuallyTriggered)
        {
            TestAlertState();
        }

        TutorialManager.Instance.OnBuildingCrafted(craftedRecipe.type);
    }

    /// <summary>
    /// Refreshes crafting time, notifies the game manager, refreshes the menu and rebuilds caches,
    /// since an upgrade can change recipe times and accepted goods.
    /// </summary>
    public virtual void OnUpgraded(Recipe upgradeRecipe)
    {
        CalcProductionTime();

        GameManager.Instance.OnPlayerUpgradedBuilding(this, upgradeRecipe);

        Menu.Instance.TestForStateDisplayChange(this);

        RecalculateInventoryMetadata();
    }

	/// <summary>
	/// Returns the cells bordering the rotated footprint, using the first 4 or all 8 direction
	/// offsets from each cell. Each cell appears once, and cells inside the footprint are skipped.
	/// </summary>
	public static List<GridPos> FoundationOuterPositions(BuildingType type, GridPos position, int placeDir, bool includeCorners)
	{
		List<GridPos> list = new List<GridPos>();
		List<GridPos> list2 = LocalBuildFootprint(type);
		for (int i = 0; i < list2.Count; i++)
		{
			list.Add(position.Offset(list2[i].Rotated(placeDir)));
		}
		int num = (!includeCorners) ? 4 : 8;
		List<GridPos> list3 = new List<GridPos>();
		foreach (GridPos p in list)
		{
			for (int j = 0; j < num; j++)
			{
				GridPos gridPos = p.Offset(j);
				if (!list.Contains(gridPos) && !list3.Contains(gridPos))
				{
					list3.Add(gridPos);
				}
			}
		}
		return list3;
	}

	/// <summary>
	/// Stacks the rotated footprint upward. Example: a 3x3 building with footprintHeightOverride 0
	/// uses a height of 4, giving 36 positions from the base y to y + 3.
	/// </summary>
	public static List<GridPos> FoundationPositions(BuildingType type, GridPos position, int placeDir)
	{
		List<GridPos> list = new List<GridPos>();
		List<GridPos> list2 = LocalBuildFootprint(type);
        int foundationHeight = Data.GetBuildingDef(type).footprintHeightOverride;
        if (foundationHeight == 0)
        {
            foundationHeight = 4;
        }
        for (int j = 0; j < foundationHeight; j++)
        {
            for (int i = 0; i < list2.Count; i++)
            {
                GridPos gridPos = position.Offset(list2[i].Rotated(placeDir));
                GridPos item = gridPos.Offset(new GridPos(0, j, 0));
                list.Add(item);
            }
        }
        return list;
	}

    /// <summary>
    /// All positions occupied by building of type type, in local space, assuming (0,0,0) origin and direction 0
    /// </summary>
	public static List<GridPos> LocalBuildFootprint(BuildingType type)
	{
		int num = Data.GetBuildingDef(type).footprintOverride;

		if (num == 1)
		{
			return new List<GridPos>
			{
				new GridPos(0,0,0)
			};
		}

		return new List<GridPos>
		{
			new GridPos(1, 0, 1),
			new GridPos(1, 0, 0),
			new GridPos(1, 0, -1),
			new GridPos(0, 0, 1),
			new GridPos(0, 0, 0),
			new GridPos(0, 0, -1),
			new GridPos(-1, 0, 1),
			new GridPos(-1, 0, 0),
			new GridPos(-1, 0, -1)
		};
	}

	/// <summary>
	/// Nodes at Out and InOut access points come first; a second pass adds the node one rotation
	/// step beside every access point, including In points, whenever it exists.
	/// </summary>
	public override List<NavData> SpawnPositions()
	{
		List<NavData> list = new List<NavData>();
		foreach (AccessPoint ap in accessPoints)
		{
			if (ap.accessType != AccessType.In)
            {
				NavData navData = NavManager.Instance.AccessPointNode(ap.worldPosition);
				if (null != navData)
                {
					list.Add(navData);
				}

			}
		}
		foreach (AccessPoint ap2 in accessPoints)
		{
			int dir = GridData.Rotate(ap2.worldFacingDir, 1);
			GridPos direction = ap2.worldPosition.Offset(dir);
			NavData navData = NavManager.Instance.AccessPointNode(direction);
			if (null != navData)
			{
				list.Add(navData);
			}
		}
		return list;
	}

    /// <summary>
    /// Appends this type's access points, gives each its parent and index, places it in the world
    /// and registers it. Nav links are skipped while loading to avoid slowdown during load.
    /// </summary>
    public void CalculateItemTargets()
    {
        accessPoints.AddRange(AccessPoints(type));

        for (int i = 0; i < this.accessPoints.Count; i++)
        {
            AccessPoint ap = accessPoints[i];
            ap.parentBuilding = this;
            ap.index = i;

            ap.CalcWorldPos(this.block.Position, facingDir);
            NavManager.Instance.AddAccessPoint(ap);
            if (!TargetManager.Instance.isLoading)
            { //Still seeing in-load slowdown with this targetmanager check, preventing it from ever being called on load
                ap.RecalcNavLink();
            }
        }
    }

    /// <summary>
    /// A new list on every call, so each building owns its access point objects. Some types get
    /// none, Recharger and Silo get an internal Out point, and all others get the default Out
    /// point.
    /// </summary>
    public static List<AccessPoint> AccessPoints(BuildingType type)
    {
        switch (type)
        {
            case BuildingType.House2:
            case BuildingType.House3:
            case BuildingType.House4:
            case BuildingType.House5:
            case BuildingType.Incinerator:
            case BuildingType.Void:
				return new List<AccessPoint>()
				{
				};
			//I.e. features an internal nav node with item source and access
			case BuildingType.Recharger:
			case BuildingType.Silo:
				return new List<AccessPoint>(){ new AccessPoint(AccessType.Out, ItemType.None, 2, 0, 1) };

			//I.e. features an adjacent external nav node with item source and access
            case BuildingType.Construction:
            case BuildingType.Extractor:
            case BuildingType.Lodge:
            case BuildingType.Base:
            case BuildingType.Well:
            case BuildingType.Market:
				return new List<AccessPoint>()
				{
				};
		}

		return new List<AccessPoint>() { new AccessPoint(AccessType.Out, ItemType.None, 2, 0, 2) };
	}

    public static bool IsHouse(BuildingType testType)
    {
        switch (testType)
        {
            case BuildingType.House2:
            case BuildingType.House3:
            case BuildingType.House4:
            case BuildingType.House5:
            case BuildingType.Lodge:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Adds to whatever slots already exist; it is called only for fixed-slot buildings. A type
    /// with no case gets no slots here.
    /// </summary>
    public void InitializeFixedItemSlots()
    {
        Inventory i = this.inventory;
        switch (type)
        {
            case BuildingType.Barn:
                i.CreateStorageSlots(4, 50);
                break;
            case BuildingType.Silo:
                i.CreateStorageSlots(1, 100);
                break;
            case BuildingType.Stockpile:
                i.CreateStorageSlots(4, 10);
                break;
            case BuildingType.Void:
                for (int j = 0; j < 4; j++)
                {
                    i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.None, 1));
                }
                break;
			case BuildingType.Incinerator:
				i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.FilterFuel, 20));
				for (int j = 0; j < 4; j++)
				{
					i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.None, 1));
				}
				break;
			// One Input slot of 20 for every item in each house goods category, so the slot count
			// follows the data tables.
			case BuildingType.Market:
                int numPerType = 20;


				for (int j = 0; j < Data.Instance.houseGoodTypes.Count; j++)
				{
					ItemType typeGood = Data.Instance.houseGoodTypes[j];
					foreach (ItemType type in Data.Instance.goodsCategoryContents[typeGood])
					{
						i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, type, numPerType));
					}
				}

				break;
			case BuildingType.Crusher:
				for (int j = 0; j < 4; j++)
                {
                    i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.FilterCrushable));
                }
                for (int j = 0; j < 8; j++)
                {
                    i.itemSlotList.AddSlot(new ItemSlot(SlotType.Output, ItemType.FilterCrushResult));
                }
                break;
            case BuildingType.Mine:
                for (int j= 0; j < 16; j++)
                {
                    i.itemSlotList.AddSlot(new ItemSlot(SlotType.Output, ItemType.FilterMineOutput));
                }
                break;
            case BuildingType.Packager:
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Storage, ItemType.FilterPackable, 4));
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Storage, ItemType.FilterPackable, 4));
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Storage, ItemType.FilterPackable, 4));
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Storage, ItemType.FilterPackable, 4));
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Storage, ItemType.FilterPackage, 4));
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Storage, ItemType.FilterPackage, 4));
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Storage, ItemType.FilterPackage, 4));
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Storage, ItemType.FilterPackage, 4));
                break;
            case BuildingType.Well:
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Output, ItemType.Water, 10));
                break;
            case BuildingType.SteamPowerPlant:
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.FilterFuel, 20));
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.Water, 40));
                break;
            // The first enabled game mode wins: simple consumption, then selling at houses, then
            // resource meters. With none enabled, the Lodge gets no slots here.
            case BuildingType.Lodge:
                if (GameManager.useSimpleConsumption)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.None, 1));
                    }
                }
                else if (GameManager.sellGoodsAtHouses)
                {
                    i.CreateStorageSlots(10, 1);
                }
                else if (GameManager.useResourceMeters)
                {
                    i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.FilterHouseFood, House.DefaultItemCapacity));
                    i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.FilterHouseShelter, House.DefaultItemCapacity));
                    i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.FilterHouseClothing, House.DefaultItemCapacity));
                    i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.FilterHouseMedicine, House.DefaultItemCapacity));
                    i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.FilterHouseLuxury, House.DefaultItemCapacity));

                    foreach(ItemSlot s in i.itemSlotList.itemSlots)
                    {
                        s.isFilterConversion = true;
                    }
                }
                break;
            case BuildingType.Diffuser:
                for (int j = 0; j < 10; j++)
                {
                    i.itemSlotList.AddSlot(new ItemSlot(SlotType.Output, ItemType.FilterPurifiedElement));
                }
                break;
            case BuildingType.Extractor:
                for (int j = 0; j < 8; j++)
                {
                    i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.FilterChargedElement));
                }
                break;
            case BuildingType.Base:
                i.CreateStorageSlots(4, 100);
                break;
            case BuildingType.Recharger:
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.FilterDepletedElement));
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.FilterDepletedElement));
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.FilterDepletedElement));
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.FilterDepletedElement));
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Storage, ItemType.FilterChargedElement));
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Storage, ItemType.FilterChargedElement));
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Storage, ItemType.FilterChargedElement));
                i.itemSlotList.AddSlot(new ItemSlot(SlotType.Storage, ItemType.FilterChargedElement));
                break;
            case BuildingType.Construction:
                Construction c = (Construction)this;
                i.CreateConstructionSlots(c.cost);
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// Ignores the type; every building is instant exactly when construction pits are disabled.
    /// </summary>
    public static bool CanBuildInstantly(BuildingType type)
    {
        return !GameManager.useConstructionPits;
    }

    /// <summary>
    /// Only Out points get previews. The preview is created once, parented to the building and
    /// reloaded on each enable; disabling only hides it.
    /// </summary>
    public void ShowOutlets(bool enable)
    {
        foreach (AccessPoint ap in accessPoints)
        {
			if(ap.accessType != AccessType.Out)
			{
				continue;
			}

            if (enable)
            {
                if (null == ap.previewTile)
                {
                    ap.previewTile = ap.AccessPreview();
                    ap.previewTile.transform.SetParent(transform);
                }
                ap.previewTile.LoadAccessPoint(ap);

                ap.previewTile.gameObject.SetActive(true);
            }
            else if (null != ap.previewTile)
            {
                ap.previewTile.gameObject.SetActive(false);
            }
        }
    }

    public override bool CanRestoreAgentStamina(ItemAgent agent)
    {
        return (agent.type == ItemType.Worker && type == BuildingType.Lodge);
    }

	/// <summary>
	/// Unregisters the building first, then, if requested, frees its foundation cells, removes
	/// linked overlays, recomputes power and relinks closest-link types, with base cleanup last.
	/// </summary>
	public override void RemoveFromGame(bool updateMetadata)
	{
		BuildingManager.Instance.RemoveBuilding(this);

        GameManager.Instance.OnPlayerRemovedBuilding(this);

        block.building = null;

        if (updateMetadata)
		{ //Sometimes we don't update the metadata immediately to reduce redundant operations

            //On destroy, I'm not so sure this is needed.
            List<GridPos> foundation = FoundationPositions(type, block.Position, this.facingDir);
            foreach (GridPos p in foundation)
            {
				BlockManager.Instance.modifiedPositionQueue.Add(p);
				// This local block shadows the field inside the loop; after the loop, block again
				// means the building's own block.
				Block block = BlockManager.Instance.GetBlock(p);
                if (block != null)
                {
                    block.obstructingBuilding = null;
                }
            }

            block.OnComponentRemoved();

            // The overlays linked to this building (steam connector, mana overlay) go with it.
            foreach (Structure s in linkedOverlayStructures.ToArray())
            {
                s.RemoveFromGame(true);
            }

            // Only one network is recalculated, and a consumer takes precedence over a producer.
            if(this.powerConsumer != null)
            {
                powerConsumer.RecalcParentNetwork();
            } else if(this.powerProducer != null)
            {
                powerProducer.RecalcParentNetwork();
            }

            if (LinkOnlyToClosest(type))
            {
                BuildingManager.Instance.LoadBuildingConnected(type);
            }
        }

        base.RemoveFromGame(updateMetadata);
	}

    /// <summary>
    /// OrderByDescending is a stable sort, so items with equal demand keep the order of the
    /// accepted list.
    /// </summary>
    public virtual void RecalculateInventoryMetadata()
    {
        CalcAcceptedGoodsCache();

        priorityGoodsCache.Clear();

        //We need to sort this dynamically because a requested item can go from not-available
        //to available with one item removal (or be added)
        priorityGoodsCache.AddRange(acceptedGoodsCache.OrderByDescending(x => DemandForItem(x)));
    }

    //Items that are currently accepted
    public virtual void CalcAcceptedGoodsCache()
    {
        acceptedGoodsCache.Clear();

        if (inventory.isStorage)
        {
            if (itemFilter != null && itemFilter.value != ItemType.None)
            {
                acceptedGoodsCache.Add(itemFilter.value);
            }
            //Not a passthru, because this is a special case
        }
        else if (isMultiRecipeConsumer)
        {
            List<RecipeType> types = AvailableRecipeTypes();
            foreach (RecipeType type in types)
            {
                Recipe r = Crafting.GetRecipe(type);
                acceptedGoodsCache.AddRange(r.uniqueInputs);
            }
        }
        else if (activeRecipe != null)
        {
            acceptedGoodsCache.AddRange(activeRecipe.uniqueInputs);
        }
    }

    //Universal demand method, based on capacity of the item type
    //Total ingredients needed for the active recipe
    //Warning- this is an expensive function, don't use it for things like recalcs on detail panel
    public virtual float DemandForItem(ItemType itemType)
    {
        if (activeRecipe == null)
        {
            return 0;
        }

        float itemCount = inventory.CountFilter(itemType);

        if (activeRecipe != null)
        {
            int numer = activeRecipe.inputs.CountFilter(itemType);
            if (numer > 0)
            {
                return 1f - (itemCount / numer);
            }
        }

        int rawCapacity = inventory.RawCapacityForItem(itemType);
        if (rawCapacity > 0)
        {
            return 1f - (itemCount / (float)rawCapacity);
        }
        else
        {
            return 1f - (itemCount / 1000f);
        }
    }

	public override List<ItemType> ItemsAccepted()
	{
		return acceptedGoodsCache;
	}

	public override List<ItemType> PriorityItemsRequested()
	{
		return priorityGoodsCache;
	}

	//Items this building can provide - used for empty target creation and suggesting pickup of empty agents
	//If the building has an active recipe, it will use inputs or outputs - but not both
	public override List<ItemType> ItemsPotentiallyAvailableForPickup()
    {
        if(inventory.isStorage)
        {
            return inventory.UniqueOwnedItems();
        }

        List<ItemType> types = inventory.UniqueDesignatedOrAvailableTypes();  //Warning- don't use uniqueownedkeys because this is an upstream method
        if (activeRecipe != null && activeRecipe.category == RecipeCategory.DefaultItem)
        {
            //IF we're not an agent replicator, remove any specified input types unless they're in the output
            types.RemoveAll(x => Item.MatchesFilterList(x, activeRecipe.uniqueInputs));
        }
        return types;
    }

    /// <summary>
    /// With an active recipe, items that are its inputs or outputs are excluded, leaving only stray
    /// stock.
    /// </summary>
    public override List<ItemType> ItemsInStorage()
    {
        if(activeRecipe == null)
        {
            return inventory.UniqueOwnedItems();
        }
        List<ItemType> list = new List<ItemType>();
        //Warning- don't use uniqueownedkeys because this is an upstream method
        foreach (ItemType type in inventory.UniqueOwnedItems())
        {
            if (!activeRecipe.uniqueInputs.Contains(type) && !activeRecipe.uniqueOutputs.Contains(type))
            {
                list.Add(type);
            }
        }
        return list;
    }

    /// <summary>
    /// True only for the active recipe when it repeats; one-off recipes never count.
    /// </summary>
    public bool IsAutoProducingRecipe(Recipe r)
    {
        if (r.isOneOff) { return false;  }
        if (activeRecipeType != r.type) { return false; }
        return true;
    }

    /// <summary>
    /// Does not start production. Slots are rebuilt only outside a load, when not producing, when
    /// asked, and when slots are dynamic; the cache refresh and selection panel update are also
    /// skipped during a load.
    /// </summary>
    public void SetActiveRecipe(RecipeType type, bool reconfigureInventory)
    {
        activeRecipeType = type;
        activeRecipe = Crafting.GetRecipe(type);

        if (!GameManager.Instance.isLoading)
        {
            if(productionState != ProductionState.Producing)
            {
                if (reconfigureInventory && !areInventorySlotsFixed)
                {
                    Debug.Log("Set active recipe to " + activeRecipeType + " while not producing - reconfigure!");
                    inventory.ReconfigureSlotsFromRecipe(activeRecipe);
                }
            }

            OnActiveRecipeChanged();
            Menu.Instance.TestSelectionPanel();
        }

    }

    /// <summary>
    /// Checks run in order: space outside output slots, then a manual recipe already stocked, then
    /// the accepted list, then plain storage. Example: a manual recipe needing 2 of an item while 2
    /// are held returns false.
    /// </summary>
    public override bool ShouldSuggestAsDropoff(ItemType t)
    {
        if(!inventory.HasSpaceForItem(t, 1, SlotFilter.ExcludeOutput))
        {
            return false;
        }

        //If we're a manually activated production building, we shouldn't suggest an item for which we have enough in inventory already
        //It dynamically flips into an autoactivating production building, which are excluded in the IsManuallyTriggered property
        if(activeRecipe != null && activeRecipe.HasMatchingInput(t) && activeRecipe.isManuallyTriggered && inventory.Count(t) >= activeRecipe.inputs.Count(t))
        {
            return false;
        }


        //This method assumes we are within capacity in terms of space left in the inventory for the item being suggested
        //Not using Accepts check because I don't want to transition to defining things with bools instead of itemfilters
        List<ItemType> accepted = ItemsAccepted();
        if (accepted != null && accepted.Count > 0)
        {
            return Item.MatchesFilterList(t, accepted); //Use itemsAccepted instead for a multiRecipeConsumer
        }
        if (inventory.isStorage)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A recipe output is always offered. A recipe input is never offered, even when held, so
    /// agents do not take ingredients away.
    /// </summary>
    public override bool ProvidesItem(ItemType t)
    {
        if (activeRecipe != null)
        {
            if (activeRecipe.HasMatchingOutput(t))
            {
                return true;
            }
            if (activeRecipe.HasMatchingInput(t))
            {
                return false;
            }
        }

        return inventory.CanSupplyItem(t);
    }

    /// <summary>
    /// Filters the potential recipes by Research.IsRecipeAvailable for this building, keeping their
    /// order.
    /// </summary>
    public virtual List<RecipeType> AvailableRecipeTypes()
    {
        List<RecipeType> allRecipeTypesForBuilding = PotentialRecipeTypesForBuilding(type);

        List<RecipeType> list = new List<RecipeType>();
        foreach (RecipeType recipeType in allRecipeTypesForBuilding)
        {
            if (Research.IsRecipeAvailable(recipeType, this))
            {
                list.Add(recipeType);
            }
        }

        return list;
    }

    public AccessPoint AccessPointWithType(AccessType searchType)
    {
        foreach(AccessPoint a in accessPoints)
        {
            if(a.accessType == searchType)
            {
                return a;
            }
        }
        return null;
    }


    /// <summary>
    /// Spawns at most one outgoing item per call, from the first qualifying Out or InOut point. The
    /// node must be a free, unmodified belt or chute that does not run back into the building and
    /// is not fed by a grabber pointed into it.
    /// </summary>
    public void CheckAutoPathOutput()
    {
        foreach (AccessPoint ap in this.accessPoints)
        {
            //Only autopath out from outputs and InOut
            if (ap.accessType != AccessType.Out && ap.accessType != AccessType.InOut)
                continue;

            if (null == ap.accessNode)
            {
                continue;
            }

            //Outputs which aren't on the main grid can't be hooked up directly on belts
			if (ap.accessNode.isOccupied)
			{
				continue;
			}

            if (ap.accessNode.navModifier != NavModifier.None)
                continue;

            //Only path out from conveyor and chutes
            Structure pathStructure = ap.accessNode.GetPathStructure();
            if (null == pathStructure)
            {
                continue;
            }

            if (ap.accessNode.navPathType != NavPathType.ConveyorBelt && ap.accessNode.navPathType != NavPathType.Chute)
                continue;

            //For inout points, no desination exit means nothing gets autopathed
            if (ap.accessType == AccessType.InOut && ap.accessNode.specifiedOneWayDirection == -1)
                continue;

            //If the path node has a specified one way direction, only do the auto pathing
            //if the exit side is available.
            //This code causes an agent to spawn on a single direction belt on the in/out side of a building if
            //it's placed next to a filled building. We may want to revisit this.
            if (ap.accessNode.specifiedOneWayDirection == ap.worldFacingDir)
            {
                continue;
            }

            //Find an overlay on the node and see if it's a grabber that's grabbing from INTO the exit point of this node
            //If not, don't continue
            Structure overlayGrabber = ap.accessNode.GetOverlayStructure();
            if (null != overlayGrabber)
            {
                if (overlayGrabber.type == StructureType.Grabber && 
                    overlayGrabber.facingDir == GridData.Inverse(ap.worldFacingDir))
                {
                    continue;
                }

            }

            ItemFilter filter = null;
            // Chutes only take items matching FilterRollable.
            if (pathStructure.type == StructureType.Chute)
            {
                filter = new ItemFilter(ItemType.FilterRollable);
            }

            ItemType nextOutput = GetNextOutput(filter);

            if (nextOutput != ItemType.None)
            {
                if (ap == null)
                {
                    Debug.LogError("Failed to initialize autoPathOutput, null access point " + this);
                    return;
                }

                //Kick off even with no inventory - then polling will continue regardless of space in the connected conveyor
                //during a given conveyor space window but will stick and not move once the target is honored by the first
                //available conveyor within range.
                NavData navData = ap.accessNode.navNeighbors[ap.worldFacingDir];

                PhysicalItemMover.SpawnFromTarget(this, navData, ap.accessNode, nextOutput);
                return;
            }
        }
    }

    /// <summary>
    /// Scans slots in order and returns the first non-empty candidate. Output slots always qualify;
    /// storage slots qualify unless they hold an ingredient of the active recipe; input slots never
    /// do.
    /// </summary>
    public ItemType GetNextOutput(ItemFilter optionalFilter)
    {

        if (this.inventory.totalItemCount == 0)
            return ItemType.None;

        for (int i = 0; i < this.inventory.itemSlotList.itemSlots.Count; i++)
        {
            ItemSlot itemSlot = this.inventory.itemSlotList.itemSlots[i];
            if ((itemSlot.itemCount == 0) || itemSlot.filledItemType == ItemType.None)
            {
                continue;
            }

            if (optionalFilter != null && !optionalFilter.MatchesFilter(itemSlot.filledItemType))
                continue;

            if (itemSlot.type == SlotType.Output)
            {
                return itemSlot.filledItemType;
            }
            
            if (itemSlot.type == SlotType.Storage)
            {
                //If it's a storage slot, always returnt he type (it shouldn't be a storage slot on a buidling with
                //an active recipe
                if (activeRecipe != null)
                {
                    if (!activeRecipe.IsInputIngredient(itemSlot.filledItemType))
                    {
                        return itemSlot.filledItemType;
                    }
                } else
                {
                    return itemSlot.filledItemType;
                }
            }

            //We handle Inputs seperately from the single output recipe
            //It may be that certain buildings have input slots that should be iterated through / opened up for
            //the belt

        }
        return ItemType.None;
    }

    /// <summary>
    /// Example: a list of Farm and Well gives "Count:2;Farm,Well," with a trailing comma; null
    /// gives "Empty".
    /// </summary>
    public static string PrintedList(List<BuildingType> list)
    {
        if (null == list)
        {
            return "Empty";
        }
        else
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("Count:" + list.Count + ";");
            foreach (BuildingType testString in list)
            {
                builder.Append(testString.ToString());
                builder.Append(",");
            }
            return builder.ToString();
        }
    }

    //When buildings sharing the same overlay type, this corresponds to the default which will be used when
    //the auto behavior defaults
    public static StructureType AutoLogicOverlay(BuildingType type)
    {
        switch (type)
        {
            case BuildingType.Diffuser:
                return StructureType.ManaDiffuser;
            case BuildingType.Extractor:
                return StructureType.ManaProducer;
            default:
                return StructureType.None;
        }

    }

    //Called when all blocks/buildings are loaded into the scene (i.e. at the end of the load,v
    //not after each block is created)
    public virtual void FinalizeLoad()
    {
        if(productionState == ProductionState.OutputFull)
        {
            // After everything is loaded, blocked buildings check once more: a finished cycle
            // resumes if there is output space, otherwise inputs are checked.
            if (null != currentlyProducingRecipe)
            {
                TryBeginProduction();
            }
            else
            {
                CalcProductionState();
            }
        } else if(null == currentlyProducingRecipe && productionState == ProductionState.InputStarved)
        {
            //For cloth interaction - might want to do this for other buildings
            CalcProductionState();
        }

    }

    public bool SupportsWaterWheel()
    {
        return SupportsWaterWheelFlag(type);
    }

    public static bool SupportsWaterWheelFlag(BuildingType type)
    {
        switch (type)
        {
            case BuildingType.LumberMill:
            case BuildingType.GrainMill:
            case BuildingType.StoneMason:
            case BuildingType.Workshop:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only the steam power plant produces power.
    /// </summary>
    public static bool IsPowerProducer(BuildingType type)
    {
        return (type == BuildingType.SteamPowerPlant);
    }

	public static bool IsNaturalProducer(BuildingType type)
    {
        if (type == BuildingType.Pasture || type == BuildingType.Forester || type == BuildingType.Farm || type == BuildingType.Mine)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Pasture appears here and also among natural producers, so it can link both earth and air.
    /// </summary>
    public static bool IsMechanicalProducer(BuildingType type)
    {
		if (type == BuildingType.Workshop || type == BuildingType.MachineShop 
            || type == BuildingType.EnchantedForge || type == BuildingType.SteamPowerPlant || type == BuildingType.Packager
            || type == BuildingType.Crusher || type == BuildingType.Enchanter)
		{
			return true;
		} else if(type == BuildingType.LumberMill || type == BuildingType.RailDepot || type == BuildingType.GrainMill || 
            type == BuildingType.Bakery ||type == BuildingType.Pasture ||
            type == BuildingType.StoneMason || type == BuildingType.Forge)
        {
            return true;
        }

        return false;
    }

    //LEGACY +/- - Since we have an already working Buildings.xml def and have to keep it up to date
    //through updates. These are the types of buildings from that file which use unique inventory slots.
    public static bool HasDynamicInventory(BuildingType type)
    {
		switch (type)
		{
			case BuildingType.LumberMill:
			case BuildingType.RailDepot:
			case BuildingType.GrainMill:
			case BuildingType.Bakery:
			case BuildingType.Construction:
			case BuildingType.Forge:
			case BuildingType.TradingPost:
			case BuildingType.Pasture:
			case BuildingType.StoneMason:
			case BuildingType.MagicSchool:
			case BuildingType.Workshop:
			case BuildingType.MachineShop:
			case BuildingType.EnchantedForge:
			case BuildingType.Teleporter:
				return true;
			case BuildingType.School:
				return true; //Remaining as true to reflect the fact that they have dynamic slots, just not using the "player designates slots" option
			case BuildingType.SteamPowerPlant:
			case BuildingType.Packager:
			case BuildingType.Crusher:
			case BuildingType.Recharger:
			case BuildingType.Mine:
			case BuildingType.Incinerator:
            case BuildingType.Void:
                return false;
            case BuildingType.Farm:
            case BuildingType.Forester:
                return true;
			case BuildingType.Lodge:
			case BuildingType.Base:
			case BuildingType.ZipLine:
			case BuildingType.Barn:
			case BuildingType.Crate:
			case BuildingType.Well:
			case BuildingType.Extractor:
			case BuildingType.Infuser:
			case BuildingType.Diffuser:
			case BuildingType.PowerGear:
			case BuildingType.Market:
			case BuildingType.Stockpile:
			case BuildingType.House2:
			case BuildingType.House3:
			case BuildingType.House4:
			case BuildingType.House5:
            case BuildingType.ManaGrower:
            case BuildingType.Silo:
                return false;
		}
		Debug.Log("NO inv type specified for " + type);
		return true;
	}

    /// <summary>
    /// With exchange anywhere enabled, the building's own node is returned and may be null.
    /// Otherwise the first access point with a node is used, falling back to the own position.
    /// </summary>
    public override NavData TargetNavNode()
    {
        if(GameManager.agentsCanExchangeAnywhereOnBuilding)
        {
            return NavManager.Instance.GetData(block.Position); //No need to initialize data if it's null, since we really
                        //just need the position to get the parent agent input/output locations
        }

        foreach (AccessPoint a in accessPoints)
        {
            if(null != a.accessNode)
            {
                return a.accessNode;
            }
        }

        return NavManager.Instance.GetData(block.Position);
    }

    /// <summary>
    /// Market and Lodge share one search; types with no case return null.
    /// </summary>
    public static List<GridPos> PotentialLinkedPositions(BuildingType type, GridPos origin)
    {
        switch (type)
        {
            case BuildingType.Forester:
                return Forester.PotentialLinkedPositions(origin);
            case BuildingType.Well:
                return Well.LinkedTerrainPositionsForOrigin(origin);
            case BuildingType.Farm:
                return Farm.PotentialLinkedPositions(origin);
            case BuildingType.Market:
                return PotentialMarketLinkedPositions(origin);
            case BuildingType.Lodge:
                return PotentialMarketLinkedPositions(origin);
        }
        return null;
    }

    /// <summary>
    /// Because matchByDefault is set, every node reachable from origin within the path cost and
    /// radius limits is returned.
    /// </summary>
    public static List<GridPos> PotentialMarketLinkedPositions(GridPos origin)
    {
        NavData d = NavManager.Instance.GetData(origin);

        NavSearchCondition c = new NavSearchCondition();
        c.maxPathCost = Market.MaxMarketPath;
        c.maxBlockRadius = Market.MaxMarketRadius;
        c.matchByDefault = true;

        List<NavData> found = NavManager.Instance.NavListWithCondition(d, c);
        List<GridPos> foundPositions = new List<GridPos>();
        foreach (NavData found2 in found)
        {
            foundPositions.Add(found2.position);
        }
        return foundPositions;
    }

    /// <summary>
    /// Wells link any position. Foresters need a wood source, Farms a farm tile, and Markets and
    /// Lodges link to each other.
    /// </summary>
    public static bool ShouldLinkPosition(GridPos p, BuildingType testType)
    {
        switch (testType)
        {
            case BuildingType.Well:
                return true;
            case BuildingType.Forester:
                {
                    Block block = BlockManager.Instance.GetBlock(p);
                    return (null != block && null != block.itemSource && block.itemSource.item == ItemType.Wood);
                }
            case BuildingType.Farm:
                {
                    Block block = BlockManager.Instance.GetBlock(p);
                    return (null != block && block.AttachedStructureType() == StructureType.FarmTile);
                }
            //Done here instead of in market, because calls from buildingconnections.prepareforloadnative use
            //Tilecollider intentionally b/c data structures aren't initialized yet
            case BuildingType.Market:
                {
                    Block block = BlockManager.Instance.GetBlock(p);
                    return (null != block && null != block.building && block.building.type == BuildingType.Lodge);
                }
            case BuildingType.Lodge:
                {
                    Block block = BlockManager.Instance.GetBlock(p);
                    return (null != block && null != block.building && block.building.type == BuildingType.Market);
                }
        }
        return false;
    }

    public virtual void FinalizeLinkedPositions()
    {
        if (null == linkedPositions)
        {
            linkedPositionCount = 0;
        } else
        {
            linkedPositionCount = linkedPositions.Count;
        }
    }

    /// <summary>
    /// Example: a Mine at level 2 gets a bonus of 0.5 and a Pasture at level 2 gets 1.0, both
    /// recalculated at once. The Lodge rate depends on the unhappiness setting. Other types keep
    /// their bonus.
    /// </summary>
    public virtual void SetUpgradeLevel(int level)
    {
		this.upgradeLevel = level;
		if (type == BuildingType.Pasture)
        {
            bonusProductionRate = upgradeLevel * .5f;
            RecalcBonusProductionRate();
        }
        else if (type == BuildingType.Mine)
        {
            bonusProductionRate = upgradeLevel * .25f;
            RecalcBonusProductionRate();
        }
        else if (type == BuildingType.Lodge)
        {
            if (GameManager.useUnhappiness)
            {
                bonusProductionRate = upgradeLevel * .2f;
            }
            else
            {
                bonusProductionRate = upgradeLevel * .1f;
            }
        }
    }

    /// <summary>
    /// Example: level 1 with a bonus of 0.5 gives "Lv 2 Speed +" followed by the formatted percent.
    /// An inactive building shows "[Inactive]" with no separating space and hides speed. With
    /// nothing to show it returns null.
    /// </summary>
    public override string DetailText()
    {
        if (upgradeLevel > 0 || currentBonusProductionRate != 0 || isInactive)
        {
            StringBuilder builder = new StringBuilder();
            if (upgradeLevel > 0)
            {
                builder.AppendFormat("Lv {0}", upgradeLevel + 1);
            }
            if(isInactive)
            {
                builder.Append("[Inactive]");
            } else
            {
                if (currentBonusProductionRate != 0)
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(" ");
                    }

                    if (currentBonusProductionRate > 0)
                    {
                        builder.AppendFormat("Speed +{0}", TextDisplay.Percent(currentBonusProductionRate));
                    }
                    else
                    {
                        builder.AppendFormat("Speed {0}", TextDisplay.Percent(currentBonusProductionRate));
                    }
                }
            }

            return builder.ToString();
        }
        return null;
    }

    /// <summary>
    /// Matches Out points only, not InOut.
    /// </summary>
    public bool IsOutputAccessNode(NavData d)
    {
        foreach (AccessPoint ap in accessPoints)
        {
            if (ap.accessType == AccessType.Out && ap.accessNode == d)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Replaces any existing value for the element with a fresh one. Steam and other types return
    /// null.
    /// </summary>
    public ProgressValue CreateProgressValueForElement(ItemType element)
    {
        switch (element)
        {
            case ItemType.PurifiedFire:
                this.progressValueFire = new ProgressValue(element);
                return progressValueFire;
            case ItemType.PurifiedWater:
                this.progressValueWater = new ProgressValue(element);
                return progressValueWater;
            case ItemType.PurifiedEarth:
                this.progressValueEarth = new ProgressValue(element);
                return progressValueEarth;
            case ItemType.PurifiedAir:
                this.progressValueAir = new ProgressValue(element);
                return progressValueAir;
        }
        return null;
    }

    public ProgressValue ProgressValueForElement(ItemType element)
    {
        switch (element)
        {
            case ItemType.PurifiedFire:
                return progressValueFire;
            case ItemType.PurifiedWater:
                return progressValueWater;
            case ItemType.PurifiedEarth:
                return progressValueEarth;
            case ItemType.PurifiedAir:
                return progressValueAir;
        }
        return null;
    }

    public bool CanLinkToSteam()
    {
        return IsMechanicalProducer(type);
    }

    /// <summary>
    /// Each access point is unregistered while it still holds its old world position, then
    /// re-registered and relinked after CalcWorldPos.
    /// </summary>
    public void Rotate(bool reverse)
    {
        int dir = reverse ? -1 : 1;
        facingDir = GridData.Rotate(facingDir, dir);
        transform.rotation = GridData.RotationForDir(facingDir);

        if(null != accessPoints)
        {
            foreach(AccessPoint a in accessPoints)
            {
                NavManager.Instance.RemoveAccessPoint(a);
                a.CalcWorldPos(block.Position, facingDir);
                NavManager.Instance.AddAccessPoint(a);
                a.RecalcNavLink();

                Debug.Log("After rotating accesss: " + a);
            }
        }

    }

    /// <summary>
    /// Inside the loops, the local RecipeType named type hides the building's type field. Fire and
    /// water link when some potential recipe takes FilterFuel or Water; earth and air follow the
    /// producer categories.
    /// </summary>
    public bool CanLinkToElement(ItemType elementType)
    {
        //HACK: Theoretically this should work internally - why doesn't it?
        if(type == BuildingType.Teleporter)
        {
            return true;
        }

        if (elementType == ItemType.PurifiedFire)
        {
            List<RecipeType> types = PotentialRecipeTypesForBuilding(type);
            foreach (RecipeType type in types)
            {
                Recipe recipe = Crafting.GetRecipe(type);
                if (recipe.uniqueInputs.Contains(ItemType.FilterFuel))
                {
                    return true;
                }
            }
        } else if(elementType == ItemType.PurifiedWater)
        {
            List<RecipeType> types = PotentialRecipeTypesForBuilding(type);
            foreach (RecipeType type in types)
            {
                Recipe recipe = Crafting.GetRecipe(type);
                if (recipe.uniqueInputs.Contains(ItemType.Water))
                {
                    return true;
                }
            }
        } else if(elementType == ItemType.PurifiedEarth)
        {
            return IsNaturalProducer(type);
        } else if(elementType == ItemType.PurifiedAir)
        {
            return IsMechanicalProducer(type);
        }
        return false;
    }

    public virtual void SetOverlayLink(Structure s, bool state)
    {
        if(state)
        {
            if(!linkedOverlayStructures.Contains(s))
            {
                linkedOverlayStructures.Add(s);
            }
        } else
        {
            linkedOverlayStructures.Remove(s);
        }
    }

    public void OnItemFilterChanged()
    {
        RecalculateInventoryMetadata();
    }

    /// <summary>
    /// Outlets show while the building is selected or highlighted, or while the alt menu is
    /// visible.
    /// </summary>
    public override void CalcOverlayState()
    {
        base.CalcOverlayState();

        ShowOutlets(isSelected || isHighlighted || Menu.Instance.isAltMenuVisible);
    }

    /// <summary>
    /// Natural and mechanical producers and the School take up to 5 workers; all other types take
    /// none.
    /// </summary>
    public static int WorkerCapMax(BuildingType type)
    {
        if (IsNaturalProducer(type) || IsMechanicalProducer(type) || type == BuildingType.School)
        {
            return 5;
        }

        return 0;
    }

    //Negative value removes a worker
    public void ModifyAssignedWorkers(int difference)
    {
        if(difference > 0 && GameManager.Instance.populationCurrent + difference > GameManager.Instance.populationMax)
        {
            Menu.ShowTimedMessage("Not enough spare population! Build or Upgrade more Houses");
            return;
        }

        workersAssigned += difference;
        CalcInactiveState();

        GameManager.Instance.CalculatePopulationMetadata();
    }

    //Inactive when the building takes workers but has none assigned
    public void CalcInactiveState()
    {
        this.isInactive = WorkerCapMax(type) > 0 && this.workersAssigned == 0;
    }

    //Determines if any recipe of the building consumes water
    public static bool CanAbsorbWater(BuildingType b)
    {

        List<RecipeType> t = PotentialRecipeTypesForBuilding(b);
        foreach(RecipeType type in t)
        {
            Recipe r = Crafting.GetRecipe(type);
            if (r.uniqueInputs.Contains(ItemType.Water))
            {
                return true;
            }
        }
        return false;
    }

}
