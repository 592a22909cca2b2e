/*
 * Keeps a scene-wide registry of buildings and structures, grouped by their type, and answers
 * spatial queries over that registry. Buildings that have an inventory are also listed as item
 * requesters, which drop-off searches use. Provider and drop-off searches combine a linear scan of
 * the registry with NavManager path searches for natural resources, seed plots and chute or
 * conveyor routes. Linking passes assign nearby grid positions to buildings and finalize them only
 * after every assignment is made. Awake must run before any static member, because each one reads
 * the instance it sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake and read by the static helpers, so calling them before Awake dereferences null.
	/// </summary>
	static BuildingManager instance;

	// Put all buildings here, keyed on BuildingType
	public DictionaryList<BuildingType, Building> buildings;

	public List<ItemSource> itemSources;

	// Put all structures here, keyed on StructureType
	public DictionaryList<StructureType, Structure> structures;

	// Put all blocks with inventories that might need to have an item sent to (eg: storage, oven, torchbench
	[SerializeField] List<BehaviorTarget> itemRequesters;

	// dict containing seeds that need a target to plant in, and a Grid space to plant in
	public DictionaryList<ItemType, GridPos> plantTargets;

	public List<Structure> structureFinalizeQueue;

	public List<House> houseConsumptionQueue;

	/// <summary>
	/// Guards CheckForExternalRecipeActivation against re-entry while a pass is already running.
	/// </summary>
	private bool isRunningExternalActivationChecks;

	public static BuildingManager Instance { get {return instance;} }

	void Awake() {
		instance = this;
		buildings = new DictionaryList<BuildingType, Building>(true);
		itemSources = new List<ItemSource>();
		structures = new DictionaryList <StructureType, Structure>(true);
		itemRequesters = new List<BehaviorTarget>();
		structureFinalizeQueue = new List<Structure>();
		plantTargets = new DictionaryList<ItemType, GridPos>();
		houseConsumptionQueue = new List<House>();
	}

	public void ClearAll() {
		buildings.Clear();
		itemSources.Clear();
		structures.Clear();
		itemRequesters.Clear();
		plantTargets.Clear();
		houseConsumptionQueue.Clear();
	}

	/// <summary>
	/// Returns 0 both when there are no houses and when every house is still at level 0.
	/// </summary>
	public int MaxHouseUpgradeLevel() {
		int result = 0;

		foreach (House b in Houses()) {
			if (b.upgradeLevel > result) {
				result = b.upgradeLevel;
			}
		}

		return result;
	}

	/// <summary>
	/// Walks every BuildingType value and skips types that have no list yet, so the result is empty
	/// when no houses exist.
	/// </summary>
	public static List<Building> Houses() {
		List<Building> result = new List<Building>();

		foreach (BuildingType type in System.Enum.GetValues(typeof(BuildingType))) {
			if (Building.IsHouse(type)) {
				List<Building> typeList = instance.buildings.GetList(type);
				if (typeList != null) {
					result.AddRange(typeList);
				}
			}
		}
		return result;
	}

	public int NumBuildingsOfType(BuildingType type) {
		List<Building> typeList = buildings.GetList(type);
		if (typeList != null) {
			return typeList.Count;
		}
		return 0;
	}

	/// <summary>
	/// Types listed twice are counted twice; a null list counts as 0.
	/// </summary>
	public int NumBuildingsOfType(List<BuildingType> typeList) {
		if (typeList == null) {
			return 0;
		}
		int result = 0;
		foreach (BuildingType buildingType in typeList) {
			List<Building> typeList2 = buildings.GetList(buildingType);
			if (typeList2 != null) {
				result += typeList2.Count;
			}
		}
		return result;
	}

	/// <summary>
	/// The entry must be removed under the old type before the type changes, because Remove looks
	/// up by b.type; the other order would leave a stale entry in the old list.
	/// </summary>
	public static void SwitchType(Building b, BuildingType nextType) {
		instance.buildings.Remove(b.type, b);
		b.type = nextType;
		instance.buildings.Add(nextType, b);
	}

	public List<Structure> StructuresOfType(StructureType type) {
		return structures.GetList(type);
	}

	public void AddItemSource(ItemSource source) {
		itemSources.Add(source);
	}

	public void RemoveItemSource(ItemSource source) {
		if (source == null) {
			return;
		}
		itemSources.Remove(source);
	}

	public void AddStructure(Structure s) {
		structures.Add(s.type, s);
	}

	public void AddBuilding(Building b) {
		buildings.Add(b.type, b);
		
		if (null != b.inventory) {
			itemRequesters.Add(b);
		}
	}

	/// <summary>
	/// Undoes AddBuilding, drops a house from the consumption queue, and clears the building as any
	/// agent's home.
	/// </summary>
	public void RemoveBuilding(Building b) {
		buildings.Remove(b.type, b);

		if (null != b.inventory) {
			itemRequesters.Remove(b);
		}

		if (b is House) {
			House h = (House) b;
			houseConsumptionQueue.Remove(h);
		}

		// Make sure to remove this building from agents who might be calling it home
		AgentManager.Instance.RemoveHome(b);
	}

	public void RemoveStructure(Structure s) {
		structures.Remove(s.type, s);
		AgentManager.RemoveStructureTarget(s);
	}

	public void RemoveBehaviorTarget(BehaviorTarget b) {
		itemRequesters.Remove(b);
		AgentManager.RemoveBehaviorTarget(b);
	}

	// Return the nearest nav node containing a resource, regardless of if that node is occupied. Any occupied filter is checked by the caller since a path
	// finding function can't check for occupation (actually could but for curr position only)
	public NavData ClosestNaturalResource(ItemAgent agent, ItemType searchFilter, NavData startNode, int maxBlockDistance, bool requireUnobstructed) {
		// The search result is a path whose last node is the resource node; null is returned when
		// no path, or an empty one, comes back.
		NavSearchCondition condition = new NavSearchCondition();
		condition.seekResourceType = searchFilter;
		condition.agentHarvestFilter = agent.harvestableFilter;
		condition.excludeOccupied = requireUnobstructed;
		condition.maxBlockDistance = maxBlockDistance;
		List<NavData> path = NavManager.Instance.NavPathWithCondition(startNode, condition, agent);
		if (path != null && path.Count > 0) {
			return path[path.Count - 1];
		}
		return null;
	}

	/// <summary>
	/// Buildings are kept only when strictly closer than maxDistance, so one at exactly maxDistance
	/// is skipped. A resource node found afterwards wins over any building. When a building was
	/// found at distance 5, for example, the resource search is capped at 5.
	/// </summary>
	public static TargetData ClosestTargetProviding(ItemType itemType, ItemAgent agent, GridPos pos, BehaviorTarget excludeTarget, bool includeResources, bool requireCurrentInventory, int maxDistance) {
		BehaviorTarget result = null;
		 int minDistance = maxDistance;
		
		List<Building> buildingList = instance.buildings.GetAllItems();
		if (buildingList != null) {
			for (int i = 0; i < buildingList.Count; i++) {
				BehaviorTarget candidate = buildingList[i];
			
				if (candidate == excludeTarget) {
					continue;
				}

				if (candidate.ProvidesItem(itemType)) {
					if (requireCurrentInventory) {
						// With requireCurrentInventory, a building that merely can provide the
						// item is skipped unless it holds one now.
						if (!candidate.inventory.HasItemWithFilter(itemType)) {
							continue;
						}
					}

					int dist = pos.BlockDistance(candidate.TargetPos());

					if (dist < minDistance) {
						result = candidate;
						minDistance = dist;
					}
				}
			}
		}

		// If this is one of the resources an agent could look for to gather (wood, stone, etc) then look around for nav nodes with resources
		if (includeResources) {
			// Resource search needs an agent that has a harvest filter and an item that is a
			// natural resource; otherwise only buildings count.
			if (null != agent && agent.harvestableFilter != ItemType.Invalid && Item.IsNaturalResource(itemType)) {
				NavData startNode = NavManager.Instance.GetData(pos);
				if (null != startNode) {
					int maxCheck = Item.MaxResourceSearchDistance(itemType);
					if (null != result) {
						maxCheck = minDistance;
					}
					NavData resourceNode = instance.ClosestNaturalResource(agent, itemType, startNode, maxCheck, false);

					if (null != resourceNode) {
						// A resource block's item source is preferred as the target; a bare nav
						// node is used only when the block has none.
						ItemSource source = resourceNode.parentBlock.itemSource;
						if (null != source) {
							return new TargetData(source);
						}
						else {
							return new TargetData(resourceNode);
						}
					}
				}
			}
		}

		if (null != result) {
			return new TargetData(result);
		}
		return TargetData.Blank;
	}

	/// <summary>
	/// Maps the seed to the structure type that accepts it and searches for the nearest nav node
	/// holding that structure. The returned target carries both the seed and that structure.
	/// </summary>
	public static TargetData ClosestPlantTargetNode(ItemAgent agent, ItemType seedToPlant, NavData startNode, int maxBlockDistance, bool requireUnobstructed) {
		StructureType seedAccepter = Structure.SeedAcceptingStructure(seedToPlant);
		NavSearchCondition condition = new NavSearchCondition();
		condition.seekStructureType = seedAccepter;
		condition.excludeOccupied = requireUnobstructed;
		condition.maxBlockDistance = maxBlockDistance;
		List<NavData> path = NavManager.Instance.NavPathWithCondition(startNode, condition, agent);
		if (path != null && path.Count > 0) {
			NavData nextNode = path[path.Count - 1];
			return new TargetData(nextNode) {specifiedItem = seedToPlant, structure =  nextNode.GetStructure()};
		}

		return TargetData.Blank;
	}

	/// <summary>
	/// Distances are squared, so they are only compared, never reported.
	/// </summary>
	public static TargetData ClosestTargetAccepting(ItemType itemType, Vector3 position, BehaviorTarget excludeTarget, bool allowAutoPathSuggestions) {
		bool foundStorage = false;
		BehaviorTarget result = null;
		bool foundNonStorage = false;
		float minDistance = float.PositiveInfinity;

		// Either we generate a suggestion based the closest matching target, or prioritize storage area that matches
		// If we haven't found any target that wants the item, see if they would like to be chuted to

		for (int i = 0; i < instance.itemRequesters.Count; i++) {
			BehaviorTarget candidate = instance.itemRequesters[i];

			if (candidate == excludeTarget) {
				continue;
			}

			// Once both a storage and a non-storage target are found, remaining storage candidates
			// are skipped entirely.
			if (foundStorage && foundNonStorage && candidate.inventory.isStorage) {
				continue;
			}

			// If this target is accepting this type, check if it's the closest
			if (candidate.ShouldSuggestAsDropoff(itemType)) {
				float distance = Vector3.SqrMagnitude(candidate.transform.position - position);
				// After a storage target is found, the first non-storage taker replaces it
				// regardless of distance. For example, storage at 4 is replaced by non-storage at
				// 25, and minDistance becomes 25; later candidates must then beat 25.
				bool preferNonStorage = foundStorage && foundNonStorage == false && candidate.inventory.isStorage == false;
				if (distance < minDistance || preferNonStorage) {
					result = candidate;
					minDistance = distance;
					if (!candidate.inventory.isStorage) {
						foundNonStorage = true;
					}
					else {
						foundStorage = true;
					}
				}
			}
		}

		// minDistance carries over from the building scan, so a chute or conveyor node is
		// suggested only when it is closer than the chosen building, and it then overrides that
		// building.
		if (allowAutoPathSuggestions) {
			NavData startData = NavManager.Instance.GetDataNearby(position);
			if (null != startData) {
				NavSearchConditionAutoPathDropoff autoPathCondition = new NavSearchConditionAutoPathDropoff();
				// Chutes are allowed only for items that match the rollable filter; conveyors are
				// always allowed.
				autoPathCondition.allowChutes = Item.MatchesFilter(itemType, ItemType.FilterRollable);
				autoPathCondition.allowConveyors = true;
				autoPathCondition.maxBlockDistance = Data.MaxChuteSuggestionDistance;
				List<NavData> autoPath = NavManager.Instance.NavListWithCondition(startData, autoPathCondition);
				NavData closestNavData = null;
				for (int i = 0; i < autoPath.Count; i++) {
					NavData candidate = autoPath[i];
					float distance = Vector3.SqrMagnitude(candidate.transform.position - position);
					if (distance < minDistance) {
						minDistance = distance;
						closestNavData = candidate;
					}
				}
				if (null != closestNavData) {
					return new TargetData(closestNavData.GetPathStructure());
				}
			}
		}

		if (null != result) {
			return new TargetData(result);
		}
		return TargetData.Blank;
	}

	/// <summary>
	/// Returns null when no building of that type exists.
	/// </summary>
	public Building ClosestBuilding(BuildingType type, Vector3 position) {
		Building result = null;
		float minDistance = float.PositiveInfinity;

		List<Building> typeList = buildings.GetList(type);
		if (typeList != null) {
			for (int i = 0; i < typeList.Count; i++) {
				Building candidate = typeList[i];
				float distance = Vector3.SqrMagnitude(candidate.transform.position - position);
				if (distance < minDistance) {
					result = candidate;
					minDistance = distance;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// The range is inclusive: a farm at exactly maxRange counts.
	/// </summary>
	public bool HasFarmInRange(GridPos p, int maxRange) {
		List<Building> farms = buildings.GetList(BuildingType.Farm);
		if (farms == null) {
			return false;
		}
		foreach (var b in farms) {
			var dist = b.block.Position.BlockDistance(p);
			if (dist <= maxRange) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Ties keep the earlier farm because the comparison is strict; each entry under Farm is cast
	/// to Farm.
	/// </summary>
	public Farm ClosestFarm(GridPos p, int maxRange) {
		List<Building> farms = buildings.GetList(BuildingType.Farm);
		if (farms == null) {
			return null;
		}
		Farm result = null;
		int maxDist = int.MaxValue;
		foreach (var b in farms) {
			var dist = b.block.Position.BlockDistance(p);
			if (dist <= maxRange && dist < maxDist) {
				result = (Farm)b;
				maxDist = dist;
			}
		}
		return result;
	}

	public void LoadConnectedFromParent(BuildingType type) {
	}

	/// <summary>
	/// Links one building on its own, with no exclusivity against other buildings of its type.
	/// </summary>
	public void LoadBuildingConnected(Building b) {
		b.linkedPositions.Clear();

		List<GridPos> testPositions = Building.PotentialLinkedPositions(b.type, b.block.Position);

		if (testPositions == null) {
			Debug.Log("No test positions for " + b);
			return;
		}

		for (int i = 0; i < testPositions.Count; i++) {
			GridPos p = testPositions[i];
			if (!Building.ShouldLinkPosition(p, b.type)) {
				continue;
			}

			Debug.Log("Testing link at " + p);

			Debug.Log("  Link " + b + " to " + p);

			b.linkedPositions.Add(p);
		}

		b.FinalizeLinkedPositions();
	}

	/// <summary>
	/// With exclusive linking, each position goes to the closest building. For example, if A claims
	/// it at 3 and B is at 2, the position moves to B; on a tie, the earlier building keeps it.
	/// Without exclusivity, every building keeps every position it tests.
	/// </summary>
	public void LoadBuildingConnected(BuildingType type) {
		bool exclusiveLinking = Building.LinkOnlyToClosest(type);

		List<Building> buildingList = buildings.GetList(type);
		if (buildingList == null) {
			return;
		}
		Dictionary<GridPos, Building> claimedPositions = new Dictionary<GridPos, Building>();

		// Clear out any old data so we don't have repeats
		foreach (Building b in buildingList) {
			// Every list is cleared before any assignment, so positions from a previous pass
			// cannot linger or be duplicated.
			b.linkedPositions.Clear();
		}

		foreach (Building b in buildingList) {
			List<GridPos> testPositions = Building.PotentialLinkedPositions(type, b.block.Position);

			if (testPositions == null) {
				Debug.Log("No test positions for " + b);
				continue;
			}
			for (int i = 0; i < testPositions.Count; i++) {
				GridPos p = testPositions[i];
				if (!Building.ShouldLinkPosition(p, b.type)) {
					continue;
				}

				// See if there's another link candidate at this position
				// If so, determine which is closer and assign
				Building claim;
				if (exclusiveLinking && claimedPositions.TryGetValue(p, out claim)) {
					int distanceClaim = claim.block.Position.BlockDistance(p);
					int distanceThis = b.block.Position.BlockDistance(p);
					if (distanceThis < distanceClaim) {
						claim.linkedPositions.Remove(p);
						b.linkedPositions.Add(p);
						claimedPositions[p] = b;
					}
				}
				else {
					b.linkedPositions.Add(p);
					claimedPositions[p] = b;
				}
			}
		}

		// Finalizing waits until all buildings are processed, because a later building can take a
		// position away from an earlier one.
		foreach (Building b in buildingList) {
			b.FinalizeLinkedPositions();
		}
	}

	/// <summary>
	/// A nested call made during the loop only logs a warning and returns without checking
	/// anything.
	/// </summary>
	public void CheckForExternalRecipeActivation() {
		if (isRunningExternalActivationChecks) {
			Debug.LogWarning("Already checking for external activatoin");
			return;
		}
		isRunningExternalActivationChecks = true;
		List<Building> allBuildings = buildings.GetAllItems();
		if (allBuildings != null) {
			foreach (Building b in allBuildings) {
				b.CheckForExternalRecipeActivation();
			}
		}
		isRunningExternalActivationChecks = false;
	}
}
