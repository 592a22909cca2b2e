/*
 * Runs typed debug commands against singleton managers or the cursor's current selection. A single
 * string is first compared with each exact command in turn; the checks are separate ifs, not an
 * else chain. The string is then split on spaces, and two-word and three-word forms go to helpers
 * that parse a number or an enum name. Public static flags hold debug toggles, and some commands
 * set them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugCommands : MonoBehaviour
{
	// if true, start in edit world mode
	public static bool worldEditorMode = false;
	public static bool autoPowerBelts = true;
	public static bool loadImmediately = false;
	public static bool hideHighlightTiles = false;
	public static bool isTestingIcons = false;
	public static bool allowResourceDeletion = false;
	public static bool useLogs = true;
	public static bool immediatelyGenerateMap = true;
	public static bool agentCreationEnabled = false;
	public static bool hideAgentsInHierarchy = false;
	public static bool hideConveyorsInHierarchy = false;
	public static bool startWithDebug = false;

	public static bool hideRailPower = false;

	public static bool allowTerrainRegen = false;

	public static bool betaFlagSwitchMarketsToInput = true;

	public int testIndex = 0;

	/// <summary>
	/// Shortcuts to the singleton instances; cursor supplies the selected agent, building or target
	/// that many commands act on.
	/// </summary>
	public static BlockManager bm
	{
		get
		{
			return BlockManager.Instance;
		}
	}

	public static CustomCursor cursor
	{
		get
		{
			return CustomCursor.Instance;
		}
	}

	/// <summary>
	/// Every command check runs, so a command also reaches the split step below. For example,
	/// "clear paths" first matches its own branch and then splits into "clear" and "paths"; neither
	/// word is a two-word command, so nothing more happens.
	/// </summary>
	public static void ExecuteCommand(string command)
	{
		// Returns early for null or empty input, before Split is called.
		if (command == null || command.Length == 0) {
			return;
		}
		if (command == "scan") {
			NavManager.Instance.ScanAll();
		}
		if (command == "test") {
			// For wagons only, the inventory contents and its slot list are both emptied, then
			// LoadItemSlots rebuilds the slots and OnInventoryChanged publishes the change.
			foreach (ItemAgent agent in AgentManager.Instance.agents) {
				if (agent.type == ItemType.Wagon) {
					agent.inventory.Clear();
					agent.inventory.itemSlotList.itemSlots.Clear();
					agent.LoadItemSlots();
					agent.OnInventoryChanged();
				}
			}
		}
		if (command == "camsave") {
			CameraManager.Instance.SaveTempCameraState();
		}
		if (command == "camload") {
			CameraManager.Instance.RestoreTempCameraState();
		}
		if (command == "path") {
			foreach (Structure structure in BuildingManager.Instance.structures.GetAllItems()) {
				if (structure is ManaPipe) {
					var manaPipe = (ManaPipe)structure;
					manaPipe.OrientPathRenders();
				}
			}
		}
		if (command == "r") {
			// With generic research on, the active research completes. Otherwise the research is
			// worked out from the selected building's active recipe, and it completes only if
			// Item.IsResearch accepts the result.
			if (GameManager.useGenericFlexibleResearch) {
				Research.DebugSetCompleted(GameManager.Instance.activeResearchType);
			}
			else if (null != CustomCursor.Instance.selectedBehaviorTarget && CustomCursor.Instance.selectedBehaviorTarget is Building) {
				Building b = (Building)CustomCursor.Instance.selectedBehaviorTarget;
				ItemType researchItem = Research.ResearchResultFromRecipe(b.activeRecipeType);
				if (Item.IsResearch(researchItem)) {
					Research.DebugSetCompleted(researchItem);
				}
			}
		}
		if (command == "admin") {
			GameManager.Instance.creativeMode = true;
			allowResourceDeletion = true;
			Menu.ShowTimedMessage("Admin Mode On");
			Menu.Instance.hotbarPanel.RefreshAll();
		}
		if (command == "admin off") {
			GameManager.Instance.creativeMode = false;
			allowResourceDeletion = false;
			Menu.ShowTimedMessage("Admin Mode Off");
			Menu.Instance.hotbarPanel.RefreshAll();
		}
		if (command == "grass") {
			// Toggles each terrain on its own between a detail distance of 0 and 250, so terrains
			// already in different states stay different.
			foreach (KeyValuePair<Coord, TerrainContainer> entry in TerrainManager.Instance.terrainDictionary) {
				if (entry.Value.terrain.detailObjectDistance == 0) {
					entry.Value.terrain.detailObjectDistance = 250;
				}
				else {
					entry.Value.terrain.detailObjectDistance = 0;
				}
			}
		}
		if (command == "idle") {
			foreach (ItemAgent agent in AgentManager.Instance.agents) {
				agent.SetAsIdle();
			}
		}
		if (command == "clear paths") {
			// Iterates a separate copy of the conveyor list, so the loop is unaffected if
			// RemoveFromGame changes AgentManager's collection.
			List<AutoMover> delete = new List<AutoMover>();
			delete.AddRange(AgentManager.Instance.conveyors);
			foreach (AutoMover mover in delete) {
				mover.RemoveFromGame(true);
			}
		}
		if (command == "clear mana") {
			List<AutoMover> delete = new List<AutoMover>();
			delete.AddRange(AgentManager.Instance.conveyors);
			foreach (AutoMover mover in delete) {
				if (mover.type == ItemType.ManaPipeItem) {
					mover.RemoveFromGame(true);
				}
			}
		}
		if (command == "ra") {
			// Empties each building's access points before recalculating its item targets, so the
			// targets are rebuilt from scratch.
			foreach (Building b in BuildingManager.Instance.buildings.GetAllItems()) {
				b.accessPoints.Clear();
				b.CalculateItemTargets();
			}
		}
		if (command == "logic") {
			// Places a logic structure at the logic position of each building of three types:
			// producers on extractors, diffusers on diffusers, consumers on lumber mills.
			foreach (Building b in BuildingManager.Instance.buildings.GetList(BuildingType.Extractor)) {
				BlockManager.Instance.CreateStructure(StructureType.ManaProducer, b.block.Position.LogicPos, 0, true);
			}
			foreach (Building b in BuildingManager.Instance.buildings.GetList(BuildingType.Diffuser)) {
				BlockManager.Instance.CreateStructure(StructureType.ManaDiffuser, b.block.Position.LogicPos, 0, true);
			}
			foreach (Building b in BuildingManager.Instance.buildings.GetList(BuildingType.LumberMill)) {
				BlockManager.Instance.CreateStructure(StructureType.ManaConsumer, b.block.Position.LogicPos, 0, true);
			}
		}
		if (command == "remove invalid") {
			GameManager.Instance._playerInventory.RemoveItem(ItemType.BaseUpgrade);
		}
		if (command == "unidle") {
			foreach (ItemAgent agent in AgentManager.Instance.agents) {
				// Only agents with no current behavior are set to recalculate; busy agents keep
				// what they are doing.
				if (agent.currentBehavior == null) {
					agent.moveState = MoveState.RecalculatingBehavior;
				}
			}
		}
		if (command == "coal") {
			SetCoalStock();
		}
		if (command == "mana") {
			SetManaStock();
		}
		if (command == "inv") {
			// Adds ten empty storage slots to the player inventory, each holding up to 100 items.
			for (int i = 0; i < 10; i++) {
				ItemSlot storageSlot = new ItemSlot(SlotType.Storage, ItemType.None, 100);
				GameManager.Instance._playerInventory.itemSlotList.AddSlot(storageSlot);
			}
		}
		if (command == "ac") {
			agentCreationEnabled = true;
		}
		if (command == "ba") {
			GameManager.Instance.tutorialManager.AddAlert(BuildingType.Base);
		}
		if (command == "nav") {
			NavManager.Instance.drawDebugLines = true;
			NavManager.Instance.drawDebugNodes = true;
		}
		if (command == "clear") {
			Building building = (Building)cursor.selectedBehaviorTarget;
			if (null != building) {
				building.inventory.Clear();
				building.OnInventoryChanged();
			}
		}
		if (command == "fill") {
			Building building = (Building)cursor.selectedBehaviorTarget;
			if (null != building) {
				building.inventory.FillDesignatedSlotsToCapacity();
				building.OnInventoryChanged();
			}
		}
		if (command == "ri") {
			// The selection is checked in a fixed order: agent first, then building, then
			// conveyor. Fixed-slot buildings get their slots rebuilt from an empty list; other
			// buildings switch to their first available recipe and reshape their slots from it.
			if (null != cursor.selectedAgent) {
				cursor.selectedAgent.LoadItemSlots();
				cursor.selectedAgent.OnInventoryChanged();
			}
			else if (cursor.selectedBehaviorTarget is Building) {
				Building building = (Building)cursor.selectedBehaviorTarget;
				List<RecipeType> recipeTypes = building.AvailableRecipeTypes();
				if (building.areInventorySlotsFixed) {
					building.inventory.Clear();
					building.inventory.itemSlotList.itemSlots.Clear();
					building.InitializeFixedItemSlots();
				}
				else {
					building.SetActiveRecipe(recipeTypes[0], true);
					building.inventory.ReconfigureSlotsFromRecipe(building.activeRecipe);
				}
				building.OnInventoryChanged();
			}
			else if (cursor.selectedBehaviorTarget is ItemConveyor) {
				ItemConveyor conveyor = (ItemConveyor)cursor.selectedBehaviorTarget;
				conveyor.inventory.ResetToDefault();
				conveyor.LoadItemSlots();
				conveyor.OnInventoryChanged();
			}
		}
		if (command == "p") {
			List<GridPos> grains = BuildingManager.Instance.plantTargets.GetList(ItemType.FilterFarmSeeds);
			// A null list means no plant targets are registered for farm seeds.
			if (grains == null) {
				Debug.Log("null grain seeds");
			}
			else {
				Debug.Log("Farm targets: " + grains.Count);
				for (int i = 0; i < grains.Count; i++) {
					Debug.Log("  g: " + grains[i]);
				}
			}
		}
		if (command == "c") {
			// Finishes the construction at once, but only when the selected target is a
			// construction site.
			if (null != cursor.selectedTarget.building && cursor.selectedTarget.building.type == BuildingType.Construction) {
				Construction construction = (Construction)cursor.selectedTarget.building;
				construction.CompleteConstruction();
			}
		}
		if (command == "sf") {
			// Returning here and below ends ExecuteCommand, skipping the split step. The worker's
			// food is set to zero, then the first default SeekItem behavior whose first item type
			// is worker food becomes current.
			if (null == cursor.selectedAgent || cursor.selectedAgent.type != ItemType.Worker) {
				return;
			}
			Debug.Log("seek food");
			Person agent = (Person)cursor.selectedAgent;
			agent.food = 0;
			foreach (Behavior behavior in agent.defaultBehaviors) {
				if (behavior.type == BehaviorType.SeekItem) {
					var seekItem = (SeekItem)behavior;
					if (seekItem.validItemTypes[0] == ItemType.FilterWorkerFood) {
						agent.TrySetCurrent(behavior);
						return;
					}
				}
			}
		}
		if (command == "rb") {
			// Rebuilds the selected agent's default behaviors from scratch and picks a new current
			// one.
			if (null == cursor.selectedAgent) {
				return;
			}
			ItemAgent agent = cursor.selectedAgent;
			agent.defaultBehaviors.Clear();
			agent.LoadDefaultBehaviors();
			agent.SelectCurrentBehavior();
		}
		// For example, "a Stone 50" splits into three words and goes to AddItemToSelected.
		string[] args = command.Split(' ');
		if (args.Length == 2) {
			string comm = args[0];
			string value = args[1];
			// "s" sets the selected worker's stamina and "f" sets its food. Each is clamped to the
			// maximum, so "s 500" with a max of 100 sets 100.
			if (comm == "s") {
				SetWorkerStamina(value);
			}
			if (comm == "f") {
				SetWorkerFood(value);
			}
			if (comm == "trees") {
				SetTreeStock(value);
			}
			if (comm == "stock") {
				ReloadNaturalResource(value);
			}
			int count;
			// Sets all four element progress values on every building to the given number,
			// skipping any that are null.
			if (comm == "mana" && int.TryParse(value, out count)) {
				foreach (Building b in BuildingManager.Instance.buildings.GetAllItems()) {
					if (b.progressValueFire != null) { b.progressValueFire.currentValue = count;  }
					if (b.progressValueWater != null) { b.progressValueWater.currentValue = count; }
					if (b.progressValueEarth != null) { b.progressValueEarth.currentValue = count; }
					if (b.progressValueAir != null) { b.progressValueAir.currentValue = count; }
				}
			}
			if (comm == "idle") {
				// set all agents as idle except the id we have provided
				foreach (ItemAgent agent in AgentManager.Instance.agents) {
					// Compares each agent's ID, as text, with the given value, so only that one
					// agent keeps working.
					if (agent.targetID.ToString() != value) {
						agent.SetAsIdle();
					}
				}
			}
			if (comm == "complete") {
				CompleteResearch(value);
			}
		}
		else if (args.Length == 3) {
			string comm = args[0];
			string item = args[1];
			string count = args[2];
			if (comm == "a") {
				AddItemToSelected(item, count);
			}
			if (comm == "r") {
				RemoveFromSelected(item, count);
			}
		}
	}

	/// <summary>
	/// Expects the name without its prefix: "complete Fire" checks "ResearchFire" against
	/// RecipeType names. It tops the research up to its maximum count; with a max of 10 and 3 held,
	/// 7 are added. The two messages are only logged and do not stop the top-up.
	/// </summary>
	private static void CompleteResearch(string researchString)
	{
		researchString = "Research" + researchString;
		if (System.Enum.IsDefined(typeof(RecipeType), researchString)) {
			RecipeType recipeType = (RecipeType)System.Enum.Parse(typeof(RecipeType), researchString);
			ItemType researchType = Research.ResearchResultFromRecipe(recipeType);
			if (recipeType == RecipeType.None) {
				Debug.Log("Invalid research item");
			}
			if (Research.IsCompleted(researchType)) {
				Debug.Log("Already completed");
			}
			int needed = Research.MaxCountForResearchType(researchType) - GameManager.Instance.researchInventory.Count(researchType);
			Debug.Log("num needed " + needed);
			GameManager.Instance.ModifyPlayerResource(researchType, needed);
		}
	}

	private void Update()
	{
		if (Menu.Instance.buildMenu.gameObject.activeInHierarchy || Menu.Instance.debugInput.isFocused) {
			return;
		}
	}

	private static void TryGiveItem(ItemType itemType)
	{
		TryGiveItem(itemType, 1);
	}

	/// <summary>
	/// Clamps the amount to what the selected target holds: asking for 10 when 4 are held removes
	/// 4. If none are held, it returns without raising OnInventoryChanged.
	/// </summary>
	private static void TryRemoveItem(ItemType itemType, int amount)
	{
		BehaviorTarget t = cursor.selectedTarget.behaviorTarget;
		if (null != t) {
			int actualCount = t.inventory.Count(itemType);
			if (actualCount < amount) {
				amount = actualCount;
			}
			if (actualCount == 0) {
				return;
			}
			t.inventory.RemoveItem(itemType, amount);
			t.OnInventoryChanged();
		}
	}

	/// <summary>
	/// Clamps the amount to the remaining capacity: asking for 50 with 20 free adds 20. With no
	/// selected target, the item goes to the player's resources, but only when shared storage is
	/// off.
	/// </summary>
	private static void TryGiveItem(ItemType itemType, int amount)
	{
		Debug.Log("Try give item " + itemType + ":" + amount);
		BehaviorTarget t = cursor.selectedTarget.behaviorTarget;
		if (null != t) {
			int remainingCapacity = t.inventory.RemainingItemCapacity(itemType, SlotFilter.None);
			if (remainingCapacity < amount) {
				amount = remainingCapacity;
			}
			if (t.inventory.HasSpaceForItem(itemType, amount, SlotFilter.None)) {
				t.inventory.AddItem(itemType, amount, SlotFilter.None);
				t.OnInventoryChanged();
			}
			else {
				Debug.Log("Insufficeint space");
			}
		}
		else if (!GameManager.useSharedStorageInventory) {
			GameManager.Instance.ModifyPlayerResource(itemType, amount);
		}
	}

	/// <summary>
	/// Does what the "rb" command does, but for every agent.
	/// </summary>
	private void ResetBehaviors()
	{
		foreach (ItemAgent agent in AgentManager.Instance.agents) {
			agent.defaultBehaviors.Clear();
			agent.LoadDefaultBehaviors();
			agent.SelectCurrentBehavior();
		}
	}

	/// <summary>
	/// Input that is not a number is ignored, and so is a selected agent that is not a worker.
	/// </summary>
	private static void SetWorkerStamina(string countString)
	{
		int count;
		if (int.TryParse(countString, out count)) {
			Debug.Log("Set stamina " + count);
			ItemAgent agent = CustomCursor.Instance.selectedAgent;
			if (null != agent && agent.type == ItemType.Worker) {
				var worker = (Person)agent;
				worker.stamina = Mathf.Min(count, worker.maxStamina);
			}
		}
	}

	private static void SetWorkerFood(string countString)
	{
		int count;
		if (int.TryParse(countString, out count)) {
			Debug.Log("Set food " + count);
			ItemAgent agent = CustomCursor.Instance.selectedAgent;
			if (null != agent && agent.type == ItemType.Worker) {
				var worker = (Person)agent;
				worker.food = Mathf.Min(count, worker.maxFood);
			}
		}
	}

	private static void SetManaStock()
	{
		ReloadNaturalResource(ItemType.Mana);
	}

	private static void SetCoalStock()
	{
		ReloadNaturalResource(ItemType.Coal);
	}

	private static void SetTreeStock(string stockString)
	{
		ReloadNaturalResource(ItemType.Wood);
	}

	/// <summary>
	/// Enum.IsDefined needs the exact, case-sensitive member name; unknown names do nothing.
	/// </summary>
	private static void ReloadNaturalResource(string itemString)
	{
		if (System.Enum.IsDefined(typeof(ItemType), itemString)) {
			ItemType resourceToReload = (ItemType)System.Enum.Parse(typeof(ItemType), itemString);
			ReloadNaturalResource(resourceToReload);
		}
	}

	/// <summary>
	/// Each matching source gets a new random capacity written to both capacity fields of its first
	/// slot, and is then filled to that capacity.
	/// </summary>
	private static void ReloadNaturalResource(ItemType resourceToReload)
	{
		foreach (ItemSource source in BuildingManager.Instance.itemSources) {
			if (source.item == resourceToReload) {
				int capacity = ItemSource.GetRandomCapacity(source.item);
				source.inventory.itemSlotList.itemSlots[0].rawCapacity = capacity;
				source.inventory.itemSlotList.itemSlots[0].itemCapacity = capacity;
				source.inventory.FillDesignatedSlotsToCapacity();
			}
		}
	}

	/// <summary>
	/// "all" adds the count of each of five basic goods to the player's resources. "Gold" always
	/// goes to the player. Any other valid item name goes to the selected target through
	/// TryGiveItem.
	/// </summary>
	private static void AddItemToSelected(string itemString, string numberString)
	{
		int count;
		if (!int.TryParse(numberString, out count)) {
			return;
		}
		if (itemString == "all") {
			GameManager.Instance.ModifyPlayerResource(ItemType.Grain, count);
			GameManager.Instance.ModifyPlayerResource(ItemType.Stone, count);
			GameManager.Instance.ModifyPlayerResource(ItemType.Flour, count);
			GameManager.Instance.ModifyPlayerResource(ItemType.Bread, count);
			GameManager.Instance.ModifyPlayerResource(ItemType.StoneSlab, count);
		}
		else if (itemString == "Gold") {
			GameManager.Instance.ModifyPlayerResource(ItemType.Gold, count);
		}
		else if (System.Enum.IsDefined(typeof(ItemType), itemString)) {
			ItemType itemType = (ItemType)System.Enum.Parse(typeof(ItemType), itemString);
			TryGiveItem(itemType, count);
		}
	}

	/// <summary>
	/// The name is checked before the number is parsed. Gold is taken from the player's resources;
	/// other items are taken from the selected target.
	/// </summary>
	private static void RemoveFromSelected(string itemString, string numberString)
	{
		if (System.Enum.IsDefined(typeof(ItemType), itemString)) {
			int count;
			if (!int.TryParse(numberString, out count)) {
				return;
			}
			ItemType itemType = (ItemType)System.Enum.Parse(typeof(ItemType), itemString);
			if (itemType == ItemType.Gold) {
				GameManager.Instance.ModifyPlayerResource(ItemType.Gold, -count);
			}
			else {
				TryRemoveItem(itemType, count);
			}
		}
	}
}
