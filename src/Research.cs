/*
 * Decides what the player may build, place, create or craft. Each building, structure and item
 * type maps to a list of Requirement objects, and every one of them must be met. Research progress
 * is the count of a knowledge item in the research inventory; the research counts as done once
 * that count reaches the threshold from MaxCountForResearchType. A research recipe is tied to its
 * knowledge item through the recipe's first unique output, which links recipe availability,
 * obsolescence and labels. Creative mode and the GameManager flags disableEarlyResearch,
 * startWithFarming and useGenericFlexibleResearch swap in shortcuts, alternate requirements or
 * alternate thresholds.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Research
{
    public static bool useSimplifiedResearch = true;
    
    /// <summary>
    /// Dispatches on the exact runtime type of the boxed value, so only these four types are
    /// recognised. Cursor tools are always unlocked. A null argument throws at GetType before any
    /// branch runs.
    /// </summary>
    public static bool IsUnlocked(object buildObject) {
        if (buildObject.GetType() == typeof(BuildingType)) {
            BuildingType type = (BuildingType)buildObject;
            return IsBuildingAvailable (type);
        } else if (buildObject.GetType() == typeof(StructureType)) {
            StructureType type = (StructureType)buildObject;
            return IsStructureAvailable (type);
        } else if (buildObject.GetType() == typeof(CursorTool)) {
            return true;
        } else if (buildObject.GetType() == typeof(ItemType)) {
            ItemType type = (ItemType)buildObject;
            return IsItemCreationAvailable (type);
        } else {
            Debug.LogError ("No unlock specified for " + buildObject);
            // Unrecognised types are reported as locked, not unlocked.
            return false;
        }
    }

    /// <summary>
    /// A recipe counts as completed when its knowledge result does. A non-research recipe maps to
    /// ItemType.None, which is then tested like any item against the default threshold of 100,
    /// except in creative mode.
    /// </summary>
    public static bool IsCompleted (RecipeType researchRecipe) {
        ItemType researchResult = ResearchResultFromRecipe (researchRecipe);
        return IsCompleted (researchResult);
    }

    public static bool IsCompleted (ItemType type) {
        // Creative mode treats every research, even ItemType.None, as done.
        if (GameManager.Instance.creativeMode) { return true; }
                
        // Progress toward a research is simply how many of its knowledge item the research
        // inventory holds.
        int inInventory = GameManager.Instance.researchInventory.Count(type);
		int required = MaxCountForResearchType(type);
		// The test is inclusive. With the standard thresholds KnowledgeWoodwork needs 20, so
		// holding 19 is incomplete and holding 20 is complete.
		return (inInventory >= required);
    }

    /// <summary>
    /// Reverse lookup over ResearchRecipes in list order, fetching each recipe through Crafting.
    /// The first recipe whose result matches wins, and RecipeType.None means no research recipe
    /// yields the item.
    /// </summary>
    public static RecipeType ResearchTypeForKnowledgeItem (ItemType t) {
        List<RecipeType> types = ResearchRecipes();
        foreach (RecipeType type in types) {
            if (ResearchResultFromRecipe (type) == t) {
                return type;
            }
        }
        return RecipeType.None;
    }

    public static ItemType ResearchResultFromRecipe (RecipeType type) {
        Recipe r = Crafting.GetRecipe (type);
        // Only research-category recipes map to a knowledge item. Anything else, or a research
        // recipe with no unique outputs, yields ItemType.None, which callers treat as no research.
        if (r.category != RecipeCategory.Research || r.uniqueOutputs.Count == 0) {
            return ItemType.None;
        }
        // Only the first unique output is used, so further outputs of a research recipe do not
        // affect completion.
        return r.uniqueOutputs[0];
    }

    /// <summary>
    /// Checks run in a fixed order: global requirements, obsolescence, the recipe's enabled flag,
    /// each requirement's per-building test, then the upgrade cap. The first failure decides the
    /// result.
    /// </summary>
    public static bool IsRecipeAvailable (RecipeType type, Building b) {
        if (IsRecipeUnlocked (type) == false) { return false; }
        if (IsRecipeObsolete (type) == true) { return false; }
        Recipe r = Crafting.GetRecipe (type);
        // A disabled recipe is refused even when all its requirements are met.
        if (r.enabled == false) { return false; }
        foreach (Requirement req in r.requirements) {
            // Any requirement can veto here. Most requirement types always pass this test, so it
            // is where building-level and world-editor requirements take effect.
            if (req.IsBuildingMet (b) == false) { return false; }
        }
        if (r.category == RecipeCategory.Upgrade) {
            // Upgrade recipes stop once the building has used up its listed upgrades. With two
            // upgrades defined for the type, levels 0 and 1 pass and level 2 is refused.
            if (b.upgradeLevel >= Data.UpgradesForBuilding (b.type).Count) { return false; }
        }
        return true;
    }

    //Has this been researched?
    public static bool IsRecipeObsolete (RecipeType type) {        
        ItemType researchResult = Research.ResearchResultFromRecipe(type);
        // Only research recipes can be obsolete, since the others map to ItemType.None. Because
        // IsCompleted is always true in creative mode, every research recipe is obsolete there.
        bool obsolete = (researchResult != ItemType.None) && (IsCompleted (researchResult) == true);
        return obsolete;        
    }

    /// <summary>
    /// AND over the recipe's global requirements, so a recipe with no requirements is unlocked.
    /// Creative mode is not consulted here, and per-building tests are left to IsRecipeAvailable.
    /// </summary>
    public static bool IsRecipeUnlocked (RecipeType type) {
        Recipe r = Crafting.GetRecipe (type);
        foreach (Requirement req in r.requirements) {
            if (req.IsMet() == false) { return false; }
        }
        return true;
    }

    public static bool IsStructureAvailable (StructureType type) {
        // Creative mode skips the requirements but still respects the structure's enabled flag.
        if (GameManager.Instance.creativeMode) { return Structure.IsEnabled (type); }
        if (Structure.IsEnabled (type) == false) { return false; }    
        // The list is rebuilt on every call, so changes to the flags read inside
        // RequirementsForStructure take effect immediately.
        List<Requirement> requirements = Research.RequirementsForStructure(type);
        foreach (Requirement r in requirements) {
            if (r.IsMet() == false) { return false; }
        }
        return true;
    }

    /// <summary>
    /// Builds a new list per call, and all its entries must be met. Structure types without a case
    /// get an empty list and are available whenever they are enabled.
    /// </summary>
    public static List<Requirement> RequirementsForStructure (StructureType type) {
        List<Requirement> requirements = new List<Requirement> ();
        switch (type) {
            case StructureType.FootPath:
                // A footpath only needs a Base to exist.
                requirements.Add (new RequiredMinBuildingCount (BuildingType.Base));
                break;

            case StructureType.Bridge:
            case StructureType.Road:
            case StructureType.StoneWall:
            case StructureType.RoadRamp:
            case StructureType.RoadRampHalf:
            case StructureType.StoneArch:
                // With early research disabled, owning a StoneMason stands in for the Stonework
                // research. The same swap between research and an owned building appears for
                // several buildings below.
                if (GameManager.disableEarlyResearch) { 
                    requirements.Add (new RequiredMinBuildingCount (BuildingType.StoneMason));
                } else {
                    requirements.Add (new RequiredResearch (ItemType.KnowledgeStonework));
                }
                break;

            case StructureType.Rail:
            case StructureType.RailSwitch:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeRailway));
                break;

            // Two entries, so both the Railway and the Machinery research are required.
            case StructureType.PoweredRail:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeRailway));
                requirements.Add (new RequiredResearch (ItemType.KnowledgeMachinery));
                break;

            case StructureType.RailStop:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeRailway));
                break;

            case StructureType.AgentTrigger:
            case StructureType.WaterSensor:
            case StructureType.PlayerToggleSensor:                            
            case StructureType.LogicGate:
            case StructureType.LogicFunctionSet:
            case StructureType.LogicFunctionGate:
            case StructureType.LogicFunctionTimer:
            case StructureType.LogicFunctionDelta:
            case StructureType.LogicFunctionPusher:
            case StructureType.LogicFunctionCounter:
            case StructureType.LogicFunctionMath:
            case StructureType.InventorySensor:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeLogic));
                break;

            case StructureType.Sorter:
            case StructureType.Pusher:
            case StructureType.Grabber:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeLogicIntermediate));
                break;

            case StructureType.Chute:
                // Chute, like the wooden supports below, is gated by owning a LumberMill rather
                // than by any research.
                requirements.Add(new RequiredMinBuildingCount(BuildingType.LumberMill));
                break;

            case StructureType.ConveyorBeltCloth:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeLogicBasic));
                break;

            case StructureType.ConveyorBelt:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeMachinery));
                break;

            case StructureType.ConveyorBeltMagic:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeAirPurification));
                break;

            case StructureType.Support:
            case StructureType.SupportRamp:
            case StructureType.HalfSupportRamp:
            case StructureType.SupportHalf:
            case StructureType.SupportWalkable:
            case StructureType.WoodBridge:
            case StructureType.PillarScaffold:
                requirements.Add(new RequiredMinBuildingCount(BuildingType.LumberMill));
                break;

            case StructureType.StoneBridge:
            case StructureType.PillarScaffoldStone:
                requirements.Add(new RequiredMinBuildingCount(BuildingType.StoneMason));
                break;

            case StructureType.Stairs:
            case StructureType.Fence:
            case StructureType.HalfStairs:
                requirements.Add(new RequiredMinBuildingCount(BuildingType.Workshop));
                break;

            case StructureType.DecorativeLantern:
                requirements.Add(new RequiredMinBuildingCount(BuildingType.Forge));
                break;

            case StructureType.WaterWheel:
                requirements.Add(new RequiredResearch(ItemType.KnowledgeWaterPower));
                break;

            case StructureType.OneWay:
                requirements.Add(new RequiredResearch(ItemType.KnowledgeLogicBasic));
                break;

            case StructureType.FarmTile:
                requirements.Add(new RequiredMinBuildingCount(BuildingType.Farm));
                break;

            case StructureType.PathGate:
                requirements.Add(new RequiredResearch(ItemType.KnowledgeLogicBasic));
                break;

            case StructureType.LogicLamp:
                requirements.Add(new RequiredResearch(ItemType.KnowledgeLogic));
                break;

            case StructureType.TreePlanter:
                requirements.Add(new RequiredResearch(ItemType.KnowledgeForestry));
                break;

            case StructureType.Dam:
                requirements.Add(new RequiredResearch(ItemType.KnowledgeWaterPower));
                break;

            case StructureType.DriveShaft:
                requirements.Add(new RequiredResearch(ItemType.KnowledgeWaterPower));
                break;


            case StructureType.SteamPipe:
            case StructureType.SteamConnector:
                requirements.Add(new RequiredResearch(ItemType.KnowledgeSteamPower));
                break;


            case StructureType.ManaPipe:
                requirements.Add(new RequiredResearch(ItemType.KnowledgeMagicTransmission));
                break;

            case StructureType.NeutralManaFilter:
            // A single RequirementGroup entry, so any one of the four purification researches is
            // enough. By contrast, each consumer and filter below needs its own element's
            // research.
            case StructureType.Resistor: {
                    RequirementGroup filterRequirements = new RequirementGroup();
                    filterRequirements.AddAltRequirement (new RequiredResearch(ItemType.KnowledgeFirePurification));
                    filterRequirements.AddAltRequirement (new RequiredResearch(ItemType.KnowledgeWaterPurification));
                    filterRequirements.AddAltRequirement (new RequiredResearch(ItemType.KnowledgeEarthPurification));
                    filterRequirements.AddAltRequirement (new RequiredResearch(ItemType.KnowledgeAirPurification));
                    requirements.Add (filterRequirements);
                }
                break;

            case StructureType.FireConsumer:
            case StructureType.FireFilter:
                requirements.Add(new RequiredResearch(ItemType.KnowledgeFirePurification));
                break;
            case StructureType.WaterConsumer:
            case StructureType.WaterFilter:
                requirements.Add(new RequiredResearch(ItemType.KnowledgeWaterPurification));
                break;
            case StructureType.EarthConsumer:
            case StructureType.EarthFilter:
                requirements.Add(new RequiredResearch(ItemType.KnowledgeEarthPurification));
                break;
            case StructureType.AirConsumer:
            case StructureType.AirFilter:
                requirements.Add(new RequiredResearch(ItemType.KnowledgeAirPurification));
                break;
        }
        return requirements;
    }

    /// <summary>
    /// Worker has no requirements, the listed vehicles need a building or a research, and every
    /// other item falls to the default.
    /// </summary>
    public static List<Requirement> RequirementsForItemCreation (ItemType type) {
        List<Requirement> requirements = new List<Requirement> ();
        switch (type) {
            case ItemType.Worker:
                break;

            case ItemType.Wagon:
                requirements.Add(new RequiredMinBuildingCount(BuildingType.Workshop));
                break;

            case ItemType.RailCart:
                requirements.Add(new RequiredResearch(ItemType.KnowledgeRailway));
                break;

            case ItemType.Harvester:
                requirements.Add(new RequiredResearch(ItemType.KnowledgeMachinery));
                break;

            default:
                // Unlisted items need world-editor conditions. IsItemCreationAvailable already
                // returns true in creative mode, so outside it this depends on the debug
                // world-editor flag alone.
                requirements.Add (new RequiredWorldEditorMode ());
                break;
        }
        return requirements;
    }

    public static bool IsItemCreationAvailable(ItemType type) {
        // Creative mode returns before the list is built. Unlike buildings and structures, items
        // have no enabled check here.
        if (GameManager.Instance.creativeMode) { return true; }
        List<Requirement> requirements = RequirementsForItemCreation(type);
        for (int i = 0; i < requirements.Count; i++) {
            // Stops at the first unmet requirement; an empty list, as for Worker, makes the item
            // available.
            if (requirements[i].IsMet() == false) {
                return false;
            }
        }
        return true;
    }

    public static bool IsBuildingAvailable (BuildingType type) {
        // The enabled check comes before the creative-mode shortcut, so a disabled building stays
        // unavailable even in creative mode.
        if (Data.IsBuildingEnabled (type) == false) { return false; }
        if (GameManager.Instance.creativeMode) { return true; }
        List<Requirement> requirements = RequirementsForBuilding (type);
        for (int i = 0; i < requirements.Count; i++) {
            // The first unmet requirement decides; an empty list leaves only the enabled check
            // above.
            if (requirements[i].IsMet() == false) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same scheme as RequirementsForStructure: a fresh list, all entries required, and an empty
    /// list for types without a case.
    /// </summary>
    public static List<Requirement> RequirementsForBuilding (BuildingType type) {
        List<Requirement> requirements = new List<Requirement> ();
        switch (type) {
            case BuildingType.Base:
                // A maximum of zero existing bases, so a Base passes only while none exists.
                requirements.Add (new RequiredMaxBuildingCount (BuildingType.Base, 0));
                break;

            case BuildingType.Lodge:
                requirements.Add (new RequiredMinBuildingCount (BuildingType.Base, 1));
                break;

            case BuildingType.LumberMill:
                requirements.Add (new RequiredMinBuildingCount (BuildingType.Base, 1));
                break;

            case BuildingType.Farm:
                // When the game starts with farming, Farm has no requirement at all.
                if (!GameManager.startWithFarming) {
                    requirements.Add (new RequiredResearch (ItemType.KnowledgeFarming));
                }
                break;

            case BuildingType.GrainMill:
                // With early research disabled, a GrainMill unlocks from owning a LumberMill
                // instead of the GrainProcessing research.
                if (GameManager.disableEarlyResearch) { 
                    requirements.Add (new RequiredMinBuildingCount (BuildingType.LumberMill));
                } else {
                    requirements.Add (new RequiredResearch (ItemType.KnowledgeGrainProcessing));
                }
                break;

            case BuildingType.Barn:
                requirements.Add (new RequiredMinBuildingCount (BuildingType.Workshop));
                break;

            case BuildingType.Crate:
                requirements.Add (new RequiredMinBuildingCount (BuildingType.Workshop));
                break;

            case BuildingType.Silo:
                requirements.Add (new RequiredMinBuildingCount (BuildingType.Forge));
                break;

            case BuildingType.Teleporter:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeElementalismAdvanced));
                break;

            case BuildingType.Market:
                // Market and School swap dependencies with the flag. With early research disabled,
                // Market needs a LumberMill and School needs a Market; otherwise School needs a
                // LumberMill and Market needs a School.
                if (GameManager.disableEarlyResearch) { 
                    requirements.Add (new RequiredMinBuildingCount (BuildingType.LumberMill));
                } else {
                    requirements.Add (new RequiredMinBuildingCount (BuildingType.School));
                }
                break;

            case BuildingType.School:
                if (GameManager.disableEarlyResearch) { 
                    requirements.Add (new RequiredMinBuildingCount (BuildingType.Market));
                } else {
                    requirements.Add (new RequiredMinBuildingCount (BuildingType.LumberMill));
                }
                break;

            case BuildingType.Bakery:
                // Bakery needs a research either way; the flag only changes which one.
                if (GameManager.disableEarlyResearch) { 
                    requirements.Add (new RequiredResearch (ItemType.KnowledgeMetalwork));
                } else {
                    requirements.Add (new RequiredResearch (ItemType.KnowledgeBakery));
                }
                break;

            case BuildingType.Workshop:
                if (GameManager.disableEarlyResearch) { 
                    requirements.Add (new RequiredMinBuildingCount (BuildingType.LumberMill));
                } else {
                    requirements.Add (new RequiredResearch (ItemType.KnowledgeWoodwork));
                }
                break;

            case BuildingType.Garage:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeWoodwork));
                break;

            case BuildingType.StoneMason:
                if (GameManager.disableEarlyResearch) { 
                    requirements.Add (new RequiredMinBuildingCount (BuildingType.Workshop));
                } else {
                    requirements.Add (new RequiredResearch (ItemType.KnowledgeStonework));
                }
                break;

            case BuildingType.Pasture:
                // With early research disabled, owning a GrainMill replaces the Pasture research.
                if (GameManager.disableEarlyResearch) { 
                    requirements.Add (new RequiredMinBuildingCount (BuildingType.GrainMill));
                } else {
                    requirements.Add (new RequiredResearch (ItemType.KnowledgePasture));
                }
                break;

            case BuildingType.Forester:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeForestry));
                break;

            case BuildingType.Forge:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeMetalwork));
                break;

            case BuildingType.EnchantedForge:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeMana));
                break;

            case BuildingType.Enchanter:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeMana));
                break;

            case BuildingType.Incinerator:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeMetalwork));
                break;

            case BuildingType.Packager:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeMachinery));
                break;

            case BuildingType.Crusher:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeElementalism));
                break;

            case BuildingType.Mine:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeRailway));
                break;

            case BuildingType.SteamPowerPlant:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeSteamPower));
                break;

            case BuildingType.MachineShop:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeMachinery));
                break;

            case BuildingType.Well:
                if (GameManager.disableEarlyResearch) { 
                    requirements.Add (new RequiredMinBuildingCount (BuildingType.StoneMason));
                } else {
                    requirements.Add (new RequiredMinBuildingCount (BuildingType.LumberMill));
                }
                break;

            case BuildingType.RailDepot:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeRailway));
                break;

            case BuildingType.Extractor:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeMagicTransmission));
                break;

            case BuildingType.Diffuser:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeMagicTransmission));
                break;

            // Same OR group as the Resistor: any one purification research unlocks the Recharger.
            case BuildingType.Recharger: {
                    RequirementGroup filterRequirements = new RequirementGroup();
                    filterRequirements.AddAltRequirement (new RequiredResearch(ItemType.KnowledgeFirePurification));
                    filterRequirements.AddAltRequirement (new RequiredResearch(ItemType.KnowledgeWaterPurification));
                    filterRequirements.AddAltRequirement (new RequiredResearch(ItemType.KnowledgeEarthPurification));
                    filterRequirements.AddAltRequirement (new RequiredResearch(ItemType.KnowledgeAirPurification));
                    requirements.Add (filterRequirements);
                }
                break;

            case BuildingType.Void:
                requirements.Add (new RequiredResearch (ItemType.KnowledgeMana));
                break;
        }
        return requirements;
    }

    /// <summary>
    /// These thresholds apply only when GameManager.useGenericFlexibleResearch is set. Types
    /// without a case, such as KnowledgeGrainProcessing, need 100.
    /// </summary>
    public static int GenericKnowledgeRequirementForResearchType (ItemType type) {
        switch (type) {
            case ItemType.KnowledgeFarming: return 20;
            case ItemType.KnowledgeWoodwork: return 25;
            case ItemType.KnowledgeStonework: return 30;
            case ItemType.KnowledgeMarket: return 20;
            case ItemType.KnowledgePasture: return 50;
            case ItemType.KnowledgeForestry: return 100;
            case ItemType.KnowledgeMetalwork: return 100;
            case ItemType.KnowledgeWaterPower: return 100;
            case ItemType.KnowledgeSteamPower: return 400;
            case ItemType.KnowledgeRailway: return 400;
            case ItemType.KnowledgeMachinery: return 400;
            case ItemType.KnowledgeMana: return 500;
            case ItemType.KnowledgeMagicTransmission: return 1000;
            case ItemType.KnowledgeElementalism: return 500;
            case ItemType.KnowledgeFirePurification: return 500;
            case ItemType.KnowledgeWaterPurification: return 500;
            case ItemType.KnowledgeEarthPurification: return 500;
            case ItemType.KnowledgeAirPurification: return 500;
            default: return 100;
        }
    }

    public static int MaxCountForResearchType (ItemType type) {
        // The generic table replaces the whole switch below. For example, KnowledgeWoodwork needs
        // 25 instead of 20, and KnowledgeMana needs 500 instead of 200.
        if (GameManager.useGenericFlexibleResearch) {
            return GenericKnowledgeRequirementForResearchType (type);
        }
        switch (type) {
            // Standard thresholds; unlisted knowledge types fall to 100.
            case ItemType.KnowledgeGrainProcessing: return 15;
            case ItemType.KnowledgeWoodwork: return 20;
            case ItemType.KnowledgeStonework: return 30;
            case ItemType.KnowledgeFarming: return 25;
            case ItemType.KnowledgeForestry: return 25;
            case ItemType.KnowledgeMarket: return 40;
            case ItemType.KnowledgePasture: return 30;
            case ItemType.KnowledgeBakery: return 50;
            case ItemType.KnowledgeLogicBasic: return 40;
            case ItemType.KnowledgeLogicIntermediate: return 50;
            case ItemType.KnowledgeMedicine: return 50;
            case ItemType.KnowledgeMetalwork: return 50;
            case ItemType.KnowledgeWaterPower: return 50;
            case ItemType.KnowledgeSteamPower: return 100;
            case ItemType.KnowledgeRailway: return 100;
            case ItemType.KnowledgeMachinery: return 100;
            case ItemType.KnowledgeMana: return 200;
            case ItemType.KnowledgeMagicTransmission: return 200;
            case ItemType.KnowledgeLogic: return 200;
            case ItemType.KnowledgeTerrain: return 200;
            case ItemType.KnowledgeElementalism: return 200;
            case ItemType.KnowledgeFirePurification: return 200;
            case ItemType.KnowledgeWaterPurification: return 200;
            case ItemType.KnowledgeEarthPurification: return 200;
            case ItemType.KnowledgeAirPurification: return 200;
            case ItemType.KnowledgeFireMastery: return 200;
            case ItemType.KnowledgeWaterMastery: return 200;
            case ItemType.KnowledgeEarthMastery: return 200;
            case ItemType.KnowledgeAirMastery: return 200;
            case ItemType.KnowledgeElementalismAdvanced: return 200;
            case ItemType.KnowledgeSpellGrowTree: return 200;
            case ItemType.KnowledgeSpellDestroy: return 200;
            default: return 100;
        }
    }

    /// <summary>
    /// The research recipes in a fixed order, rebuilt on every call. This order decides which
    /// recipe ResearchTypeForKnowledgeItem returns if two recipes share a result.
    /// </summary>
    public static List<RecipeType> ResearchRecipes () {
        List<RecipeType> recipes = new List<RecipeType>();
        recipes.Add (RecipeType.ResearchGrainProcessing);
        recipes.Add (RecipeType.ResearchFarming);
        recipes.Add (RecipeType.ResearchPasture);
        recipes.Add (RecipeType.ResearchBakery);
        recipes.Add (RecipeType.ResearchMarket);
        recipes.Add (RecipeType.ResearchWood);
        recipes.Add (RecipeType.ResearchStone);
        recipes.Add (RecipeType.ResearchForestry);
        recipes.Add (RecipeType.ResearchLogicBasic);
        recipes.Add (RecipeType.ResearchLogicIntermediate);
        recipes.Add (RecipeType.ResearchMetal);
        recipes.Add (RecipeType.ResearchMedicine);
        recipes.Add (RecipeType.ResearchWaterPower);
        recipes.Add (RecipeType.ResearchRailway);
        recipes.Add (RecipeType.ResearchMachinery);
        recipes.Add (RecipeType.ResearchSteamPower);
        recipes.Add (RecipeType.ResearchMana);
        recipes.Add (RecipeType.ResearchLogic);
        recipes.Add (RecipeType.ResearchMagicTransmission);
        recipes.Add (RecipeType.ResearchTerrain);
        recipes.Add (RecipeType.ResearchElementalism);
        recipes.Add (RecipeType.ResearchFirePurification);
        recipes.Add (RecipeType.ResearchWaterPurification);
        recipes.Add (RecipeType.ResearchEarthPurification);
        recipes.Add (RecipeType.ResearchAirPurification);
        recipes.Add (RecipeType.ResearchFireMastery);
        recipes.Add (RecipeType.ResearchWaterMastery);
        recipes.Add (RecipeType.ResearchEarthMastery);
        recipes.Add (RecipeType.ResearchAirMastery);
        recipes.Add (RecipeType.ResearchElementalismAdvanced);
        recipes.Add (RecipeType.ResearchSpellDestroy);
        recipes.Add (RecipeType.ResearchSpellGrowTree);
        return recipes;
    }

    public static void DebugSetCompleted (ItemType type) {        
        // The completion check only logs a note; the top-up below still runs.
        if (IsCompleted(type)) { Debug.Log("Already completed"); }        
        // The shortfall to reach the threshold exactly. With a threshold of 50 and 12 held, needed
        // is 38, and that amount is passed to ModifyPlayerResource.
        int needed = MaxCountForResearchType(type) - GameManager.Instance.researchInventory.Count (type);
        Debug.Log ("num needed " + needed);
        GameManager.Instance.ModifyPlayerResource(type, needed);
    }
}
