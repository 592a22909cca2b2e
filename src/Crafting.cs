/*
 * Cost tables for everything the player can build, place or apply, each returned as an ItemList of
 * item types and amounts. InitializeForGame fills two static caches, structure costs and one
 * Recipe per RecipeType, and must run before GetStructureCost or GetRecipe read them. GetCost
 * dispatches on the runtime type of a boxed enum to the matching cost method. Creative mode yields
 * empty lists on the building, structure and cursor-tool paths, but not for build items. Building
 * costs are recomputed on every call, while structure costs are served from the cache built at
 * initialization.
 */
using System.Collections.Generic;
using UnityEngine;

public class Crafting {
	/// <summary>
	/// Filled by InitializeForGame with one entry per StructureType value. Its lists reflect the
	/// creative-mode flag as it was at that moment: built in creative mode, every entry is empty.
	/// </summary>
	public static Dictionary<StructureType, ItemList> structures;
	/// <summary>
	/// One Recipe per RecipeType value, built once so GetRecipe hands back the same instance each
	/// time; the None entry is never returned.
	/// </summary>
	public static Dictionary<RecipeType, Recipe> recipeCache;

	public static void InitializeForGame()
	{
		// The dictionaries are created once and then cleared and refilled, so any code holding a
		// reference to them sees the new contents after a second initialization.
		if (null == structures) {
			structures = new Dictionary<StructureType, ItemList>();
		}
		structures.Clear();
		// Dictionary.Add throws on a duplicate key; the Clear just above keeps a repeated call
		// from hitting that.
		foreach (StructureType sp in System.Enum.GetValues(typeof(StructureType))) {
			structures.Add(sp, CostForStructure(sp));
		}

		if (null == recipeCache) {
			recipeCache = new Dictionary<RecipeType, Recipe>();
		}
		recipeCache.Clear();
		foreach (RecipeType n in System.Enum.GetValues(typeof(RecipeType))) {
			recipeCache.Add(n, new Recipe(n));
		}
	}

	public static Recipe GetRecipe (RecipeType recipeType) {
		// None returns null without logging. Any other type missing from the cache logs an error
		// and returns null. If InitializeForGame has never run, recipeCache is null and
		// TryGetValue throws instead.
		if (recipeType == RecipeType.None) {
			return null;
		} else if (recipeCache.TryGetValue(recipeType, out Recipe result)) {
			return result;
		}
		Debug.LogError("Unable to find cached recipe " + recipeType);
		return null;
	}

	public static ItemList GetBuildingCost (BuildingType t) {
		// Creative mode gives a fresh empty list. Otherwise CostForBuilding builds a new list each
		// call, capacity surcharge included.
		if (GameManager.Instance.creativeMode) { return new ItemList(); }
		return CostForBuilding(t);
	}

	public static ItemList GetGroundCost (GroundType t) {
		// Ground types have no cost table and always get null, not an empty list. GetCost has no
		// GroundType branch, so a ground type passed there reaches its error log.
		return null;
	}

	public static ItemList GetStructureCost (StructureType t) {
		if (GameManager.Instance.creativeMode) { return new ItemList(); }
		// The cached list object itself is returned, so a caller that changes it changes the cost
		// every later caller sees.
		if (structures.TryGetValue(t, out ItemList result)) {
			return result;
		}
		// A type missing from the cache gives null. When structures was never initialized, the
		// lookup throws instead, unless creative mode returned first.
		return null;
	}

	public static ItemList GetCost (object obj) {
		// Exact runtime types are compared, so obj must be a boxed enum of one of the four types.
		// A null obj throws on GetType, and any other type logs an error and returns null.
		if ( obj.GetType() == typeof(BuildingType) ) {
			return GetBuildingCost((BuildingType)obj);
		}
		else if ( obj.GetType() == typeof(StructureType) ) {
			return GetStructureCost((StructureType)obj);
		}
		else if ( obj.GetType() == typeof(ItemType) ) {
			// Build items skip the creative-mode check that the other three branches apply, so
			// they keep their cost in creative mode.
			return CostForBuildItem((ItemType)obj);
		}
		else if ( obj.GetType() == typeof(CursorTool)) {
			return CostForCursorTool((CursorTool)obj);
		}
		Debug.LogError("No cost specified for " + obj);
		return null;
	}

	public static ItemList CostForCursorTool (CursorTool cursorTool) {
		ItemList result = new ItemList();
		// Creative mode returns the empty list already built above.
		if (GameManager.Instance.creativeMode) { return result; }
		// RemoveResource costs 20 Gold, each of the four block and flatten tools costs 5 Gold, and
		// every other tool gets an empty list.
		if (cursorTool == CursorTool.RemoveResource) {
			result.AddItem(ItemType.Gold, 20);
		}
		else if (cursorTool == CursorTool.BlockUp || cursorTool == CursorTool.BlockDown || cursorTool == CursorTool.FlattenUp || cursorTool == CursorTool.FlattenDown) {
			result.AddItem(ItemType.Gold, 5);
		}
		return result;
	}

	public static ItemList CostForBuildItem(ItemType type) {
		ItemList result = new ItemList();
		// Only these four types have a cost; any other ItemType gets an empty list. Worker, Wagon
		// and Harvester also list UtilityPopulationSize (1, 1 and 2), while RailCart lists none.
		// For example, a Wagon costs 1 UtilityPopulationSize, 40 Gold, 10 Plank and 4 WoodWheel.
		switch (type) {
		case ItemType.Worker:
			result.AddItem(ItemType.UtilityPopulationSize, 1);
			result.AddItem(ItemType.Gold, 10);
			break;
		case ItemType.Wagon:
			result.AddItem(ItemType.UtilityPopulationSize, 1);
			result.AddItem(ItemType.Gold, 40);
			result.AddItem(ItemType.Plank, 10);
			result.AddItem(ItemType.WoodWheel, 4);
			break;
		case ItemType.RailCart:
			result.AddItem(ItemType.Gold, 100);
			result.AddItem(ItemType.IronPlate, 10);
			result.AddItem(ItemType.IronWheel, 4);
			break;
		case ItemType.Harvester:
			result.AddItem(ItemType.UtilityPopulationSize, 2);
			result.AddItem(ItemType.Gold, 200);
			result.AddItem(ItemType.IronPlate, 40);
			result.AddItem(ItemType.IronWheel, 6);
			result.AddItem(ItemType.Gear, 10);
			break;
		}
		return result;
	}

	public static ItemList CostForStructure(StructureType type) {
		ItemList result = new ItemList();
		// This check runs when InitializeForGame fills the cache, and GetStructureCost repeats it
		// on lookup.
		if (GameManager.Instance.creativeMode) { return result; }
		// Cases that hold only a comment, and any StructureType with no case, leave the list
		// empty, the same result as creative mode.
		switch (type) {
		case StructureType.Rail:
			result.AddItem(ItemType.RailTile, 1);
			break;
		case StructureType.Support:
			result.AddItem(ItemType.Plank, 4);
			break;
		// Half variants here charge half of their full counterpart: Support takes 4 Plank,
		// SupportHalf 2.
		case StructureType.SupportHalf:
			result.AddItem(ItemType.Plank, 2);
			break;
		case StructureType.SupportWalkable:
			result.AddItem(ItemType.Plank, 2);
			break;
		case StructureType.StoneArch:
			result.AddItem(ItemType.StoneSlab, 2);
			break;
		case StructureType.PillarScaffold:
			result.AddItem(ItemType.Plank, 2);
			break;
		case StructureType.PillarScaffoldStone:
			result.AddItem(ItemType.StoneSlab, 2);
			break;
		case StructureType.WoodBridge:
			result.AddItem(ItemType.Plank, 4);
			break;
		case StructureType.StoneBridge:
			result.AddItem(ItemType.StoneSlab, 2);
			break;
		case StructureType.PathGate:
			result.AddItem(ItemType.IronPlate, 1);
			result.AddItem(ItemType.Plank, 1);
			break;
		case StructureType.LogicLamp:
			//	Things that shouldn't cost anything
			break;
		case StructureType.FarmTile:
			result.AddItem(ItemType.Fertilizer, 2);
			result.AddItem(ItemType.Gold, 5);
			break;
		case StructureType.TreePlanter:
			result.AddItem(ItemType.IronPlate, 2);
			result.AddItem(ItemType.Fertilizer, 2);
			break;
		case StructureType.ManaCollector:
			result.AddItem(ItemType.Plank, 4);
			result.AddItem(ItemType.EnchantedIronPlate, 8);
			break;
		case StructureType.Chute:
			result.AddItem(ItemType.Plank, 1);
			break;
		case StructureType.ConveyorBelt:
			result.AddItem(ItemType.ConveyorBelt, 1);
			break;
		case StructureType.ConveyorBeltCloth:
			result.AddItem(ItemType.ConveyorBeltCloth, 1);
			break;
		case StructureType.ConveyorBeltMagic:
			result.AddItem(ItemType.ConveyorBeltMagic, 1);
			break;
		case StructureType.WaterSensor:
			//	Things that shouldn't cost anything
			break;
		case StructureType.WaterWheel:
			result.AddItem(ItemType.Plank, 10);
			break;
		case StructureType.StoneWall:
			result.AddItem(ItemType.StoneSlab, 4);
			break;
		case StructureType.Dam:
			result.AddItem(ItemType.StoneSlab, 10);
			break;
		case StructureType.AgentTrigger:
			//	Things that shouldn't cost anything
			break;
		case StructureType.PoweredRail:
			//	Needs other cost
			break;
		case StructureType.RailStop:
			//	Needs other cost
			break;
		case StructureType.LogicGate:
			//	Things that shouldn't cost anything
			break;
		case StructureType.LogicFunctionTimer:
			//	Things that shouldn't cost anything
			break;
		case StructureType.LogicFunctionSet:
			//	Things that shouldn't cost anything
			break;
		case StructureType.LogicFunctionPusher:
			//	Things that shouldn't cost anything
			break;
		case StructureType.LogicFunctionMath:
			//	Things that shouldn't cost anything
			break;
		case StructureType.LogicFunctionGate:
			//	Things that shouldn't cost anything
			break;
		case StructureType.LogicFunctionCounter:
			//	Things that shouldn't cost anything
			break;
		case StructureType.LogicFunctionDelta:
			//	Things that shouldn't cost anything
			break;
		case StructureType.InventorySensor:
			//	Things that shouldn't cost anything
			break;
		case StructureType.Sorter:
			//	Things that shouldn't cost anything
			break;
		case StructureType.Grabber:
			//	Things that shouldn't cost anything
			break;
		case StructureType.Pusher:
			//	Things that shouldn't cost anything
			break;
		case StructureType.DriveShaft:
			result.AddItem(ItemType.Plank, 2);
			break;
		case StructureType.SteamPipe:
			result.AddItem(ItemType.SteamPipe, 1);
			result.AddItem(ItemType.Gold, 4);
			break;
		case StructureType.ManaPipe:
			result.AddItem(ItemType.ManaPipe, 1);
			result.AddItem(ItemType.Gold, 10);
			break;
		case StructureType.Road:
			result.AddItem(ItemType.StoneSlab, 1);
			result.AddItem(ItemType.Gold, 2);
			break;
		case StructureType.FootPath:
			result.AddItem(ItemType.Wood, 1);
			break;
		case StructureType.Bridge:
			result.AddItem(ItemType.Plank, 8);
			break;
		case StructureType.Fence:
			result.AddItem(ItemType.Wood, 4);
			break;
		case StructureType.DecorativeLantern:
			result.AddItem(ItemType.IronPlate, 2);
			result.AddItem(ItemType.Gold, 10);
			break;
		case StructureType.Stairs:
			result.AddItem(ItemType.Plank, 4);
			break;
		case StructureType.HalfStairs:
			result.AddItem(ItemType.Plank, 2);
			break;
		case StructureType.SupportRamp:
			result.AddItem(ItemType.Plank, 4);
			break;
		case StructureType.HalfSupportRamp:
			result.AddItem(ItemType.Plank, 2);
			break;
		case StructureType.Resistor:
			//	Mostly renewable
			break;
		case StructureType.SteamConnector:
			result.AddItem(ItemType.SteamPipe, 4);
			result.AddItem(ItemType.Gold, 10);
			break;
		case StructureType.RoadRamp:
			result.AddItem(ItemType.StoneSlab, 4);
			break;
		case StructureType.RoadRampHalf:
			result.AddItem(ItemType.StoneSlab, 4);
			break;
		}
		return result;
	}

	public static ItemList CostForBuilding(BuildingType type) {
		ItemList result = new ItemList();
		// Any BuildingType with no case starts from an empty list, though the capacity surcharge
		// below can still add to it.
		switch (type) {
		case BuildingType.Lodge:
			result.AddItem(ItemType.Wood, 15);
			break;
		case BuildingType.RailDepot:
			result.AddItem(ItemType.Plank, 50);
			result.AddItem(ItemType.IronPlate, 50);
			result.AddItem(ItemType.Gold, 250);
			break;
		case BuildingType.Forge:
			result.AddItem(ItemType.Plank, 20);
			result.AddItem(ItemType.StoneSlab, 20);
			result.AddItem(ItemType.Gold, 200);
			break;
		case BuildingType.Packager:
			result.AddItem(ItemType.IronPlate, 50);
			result.AddItem(ItemType.StoneSlab, 50);
			result.AddItem(ItemType.Gold, 200);
			break;
		case BuildingType.Crusher:
			result.AddItem(ItemType.IronPlate, 80);
			result.AddItem(ItemType.StoneSlab, 80);
			result.AddItem(ItemType.Gold, 500);
			break;
		case BuildingType.EnchantedForge:
			result.AddItem(ItemType.IronPlate, 80);
			result.AddItem(ItemType.StoneSlab, 80);
			result.AddItem(ItemType.Gold, 500);
			break;
		case BuildingType.SteamPowerPlant:
			result.AddItem(ItemType.IronPlate, 100);
			result.AddItem(ItemType.StoneSlab, 100);
			result.AddItem(ItemType.Gold, 1000);
			break;
		case BuildingType.MachineShop:
			result.AddItem(ItemType.IronPlate, 50);
			result.AddItem(ItemType.Gear, 50);
			result.AddItem(ItemType.Gold, 300);
			break;
		case BuildingType.Farm:
			result.AddItem(ItemType.Plank, 20);
			result.AddItem(ItemType.StoneSlab, 10);
			result.AddItem(ItemType.Gold, 50);
			break;
		case BuildingType.Forester:
			result.AddItem(ItemType.Plank, 20);
			result.AddItem(ItemType.StoneSlab, 20);
			result.AddItem(ItemType.Gold, 60);
			break;
		case BuildingType.Pasture:
			result.AddItem(ItemType.Plank, 30);
			result.AddItem(ItemType.Stone, 30);
			result.AddItem(ItemType.Gold, 50);
			break;
		case BuildingType.LumberMill:
			result.AddItem(ItemType.Wood, 20);
			result.AddItem(ItemType.Stone, 5);
			result.AddItem(ItemType.Gold, 15);
			break;
		case BuildingType.Market:
			result.AddItem(ItemType.Plank, 10);
			result.AddItem(ItemType.Stone, 10);
			result.AddItem(ItemType.Gold, 20);
			break;
		case BuildingType.Mine:
			result.AddItem(ItemType.Plank, 50);
			result.AddItem(ItemType.RailTile, 50);
			result.AddItem(ItemType.Gold, 400);
			break;
		case BuildingType.Well:
			result.AddItem(ItemType.Plank, 10);
			// With disableEarlyResearch set, a Well costs 10 Plank, 10 StoneSlab and 25 Gold;
			// otherwise it costs 10 Plank, 25 Stone and 25 Gold.
			if (GameManager.disableEarlyResearch) {
				result.AddItem(ItemType.StoneSlab, 10);
			} else {
				result.AddItem(ItemType.Stone, 25);
			}
			result.AddItem(ItemType.Gold, 25);
			break;
		case BuildingType.GrainMill:
			result.AddItem(ItemType.Plank, 10);
			result.AddItem(ItemType.Stone, 20);
			result.AddItem(ItemType.Gold, 30);
			break;
		case BuildingType.Workshop:
			result.AddItem(ItemType.Plank, 10);
			result.AddItem(ItemType.Stone, 20);
			result.AddItem(ItemType.Gold, 30);
			break;
		case BuildingType.Bakery:
			result.AddItem(ItemType.IronPlate, 20);
			result.AddItem(ItemType.StoneSlab, 10);
			result.AddItem(ItemType.Gold, 250);
			break;
		case BuildingType.StoneMason:
			result.AddItem(ItemType.Plank, 10);
			result.AddItem(ItemType.Stone, 40);
			result.AddItem(ItemType.Gold, 40);
			break;
		case BuildingType.Recharger:
			result.AddItem(ItemType.IronPlate, 40);
			result.AddItem(ItemType.PurifiedMana, 40);
			result.AddItem(ItemType.Gold, 250);
			break;
		case BuildingType.Barn:
			result.AddItem(ItemType.Plank, 10);
			result.AddItem(ItemType.Stone, 10);
			result.AddItem(ItemType.Gold, 30);
			break;
		case BuildingType.Silo:
			result.AddItem(ItemType.IronPlate, 10);
			result.AddItem(ItemType.StoneSlab, 4);
			result.AddItem(ItemType.Gold, 50);
			break;
		case BuildingType.Enchanter:
			result.AddItem(ItemType.PurifiedMana, 40);
			result.AddItem(ItemType.StoneSlab, 20);
			result.AddItem(ItemType.Gold, 400);
			break;
		case BuildingType.Incinerator:
			result.AddItem(ItemType.IronPlate, 20);
			result.AddItem(ItemType.StoneSlab, 20);
			result.AddItem(ItemType.Gold, 100);
			break;
		case BuildingType.Teleporter:
			result.AddItem(ItemType.PurifiedMana, 200);
			result.AddItem(ItemType.StoneSlab, 200);
			result.AddItem(ItemType.IronPlate, 200);
			result.AddItem(ItemType.Gold, 10000);
			break;
		case BuildingType.School:
			result.AddItem(ItemType.Plank, 10);
			result.AddItem(ItemType.Stone, 20);
			result.AddItem(ItemType.Gold, 50);
			break;
		case BuildingType.Extractor:
			result.AddItem(ItemType.StoneSlab, 50);
			result.AddItem(ItemType.PurifiedMana, 50);
			result.AddItem(ItemType.Gold, 500);
			break;
		case BuildingType.Diffuser:
			result.AddItem(ItemType.IronPlate, 50);
			result.AddItem(ItemType.PurifiedMana, 50);
			result.AddItem(ItemType.Gold, 500);
			break;
		case BuildingType.Void:
			result.AddItem(ItemType.PurifiedMana, 100);
			result.AddItem(ItemType.Gold, 400);
			break;
		}

		// When buildingsRequireCapacity is set, any building whose WorkerCapMax is above zero
		// gains 1 UtilityPopulationSize. For example, a Lodge would become 15 Wood plus 1
		// UtilityPopulationSize. Through GetBuildingCost, creative mode returns before this point,
		// so no surcharge is added.
		if (GameManager.buildingsRequireCapacity && Building.WorkerCapMax(type) > 0) {
			result.AddItem(ItemType.UtilityPopulationSize, 1);
		}

		return result;
	}
}
