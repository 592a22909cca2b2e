/*
 * Runs a step-by-step tutorial and tracks unlock alerts for the build menus. Gameplay events call
 * the On... handlers, which set progress flags and usually call AssessState only when the matching
 * step is showing. AssessState walks the flags in a fixed order and asks TryAdvance to show the
 * first unmet step through the tutorial panel. Separately, LoadCurrentLockedState records what is
 * still locked, and TestNewUnlocks later checks that record against research to raise
 * notifications and alerts, which the menus read back through GetAlertState. Flags and alert lists
 * are serialized by XmlSerializer, while step text, tips and currentState are XmlIgnore and are
 * rebuilt by the constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;


public class TutorialManager {

	/// <summary>
	/// Types currently marked with an alert badge in the build UI. XmlSerializer writes them under
	/// short item element names. AddAlert never adds a duplicate, so each type appears at most
	/// once.
	/// </summary>
	[XmlArray("BuildingAlerts")]
	[XmlArrayItem("a")]
	public List<BuildingType> buildingAlerts;

	[XmlArray("WorkerAlerts")]
	[XmlArrayItem("w")]
	public List<ItemType> workerAlerts;

	[XmlArray("StructureAlerts")]
	[XmlArrayItem("s")]
	public List<StructureType> structureAlerts;

	/// <summary>
	/// Snapshot of content that was enabled but not yet researched. These lists are private, so
	/// XmlSerializer does not save them. LoadCurrentLockedState fills them and TestNewUnlocks
	/// shrinks them.
	/// </summary>
	List<BuildingType> lockedBuildings;
	List<RecipeType> lockedRecipes;
	List<StructureType> lockedStructures;
	List<ItemType> lockedWorkers;

	// state / tutorial behavior
	[XmlIgnore()]
	public List<string> proTipsList;

	/// <summary>
	/// Not saved, so it is None after construction or load until AssessState or AdvanceToState sets
	/// it again.
	/// </summary>
	[XmlIgnore()]
	public TutorialState currentState;

	// These properties are now part of the save state
	public bool hasCompletedTutorial;

	/// <summary>
	/// Each flag marks one tutorial goal as done. AssessState reads them in its own order, not in
	/// declaration order. Except in AssessFlagsFromGameState, the code here only ever sets them to
	/// true.
	/// </summary>
	public bool hasBuiltBase;
	public bool hasBuiltHouse;
	public bool hasSuppliedHouse;
	public bool hasCreatedWorker;

	public bool hasBuiltFootpath;
	public bool hasBuiltGrainMill;
	public bool hasBuiltLumberMill;

	public bool hasCraftedPlank;
	public bool hasCollectedPlanks;

	public bool hasBuiltSchool;
	public bool hasCraftedPaper;
	public bool hasCompletedResearch;
	public bool hasBuiltMarket;
	public bool hasSuppliedMarket;
	public bool hasSoldFlour;

	public bool hasBuiltWorkshop;
	public bool hasBuiltBarn;
	public bool hasBuiltWagon;
	public bool hasBuiltChute;
	public bool hasSuppliedChute;


	/// <summary>
	/// Set when a house shows shelter progress above zero, or by AssessFlagsFromGameState for any
	/// house with upgradeLevel above zero.
	/// </summary>
	public bool hasUpgradedAndSuppliedHouse;
	public bool hasUpgradedBase;
	public bool hasUpgradedHouse;


	/// <summary>
	/// Step text keyed by state. A state with no entry is skipped quietly by OnStateAnimatedIn,
	/// because it uses TryGetValue.
	/// </summary>
	[XmlIgnore()]
	public Dictionary<TutorialState, TutorialItem> tutorialItems;

	/// <summary>
	/// XmlSerializer also runs this parameterless constructor, so step text and tips exist on
	/// loaded instances too. The dictionary must be created before LoadTutorialData, because
	/// CreateTutorialItem writes into it.
	/// </summary>
	public TutorialManager() {
		buildingAlerts = new List<BuildingType>();
		structureAlerts = new List<StructureType>();
		workerAlerts = new List<ItemType>();

		lockedBuildings = new List<BuildingType>();
		lockedRecipes = new List<RecipeType>();
		lockedStructures = new List<StructureType>();
		lockedWorkers = new List<ItemType>();

		currentState = TutorialState.None;
		tutorialItems = new Dictionary<TutorialState, TutorialItem>();
		LoadTutorialData();
		LoadProTips();
	}

	/// <summary>
	/// Looked up through the Menu singleton on every access, so any method that touches the panel
	/// needs the Menu to exist.
	/// </summary>
	TutorialPanel panel { get { return Menu.Instance.tutorialPanel; } }



	/// <summary>
	/// Returns whatever manager GameManager currently holds, so after a load it refers to that
	/// object and not to one built elsewhere.
	/// </summary>
	public static TutorialManager Instance { get { return GameManager.Instance.tutorialManager; } }

	/// <summary>
	/// Reuses and clears an existing list, so calling this again does not duplicate tips.
	/// </summary>
	void LoadProTips()
	{
		if (proTipsList == null) {
			proTipsList = new List<string> ();
		} else {
			proTipsList.Clear ();
		}

		AddProTip ("Attach a conveyor belt or chute to the entrance of a building and it will automatically send out items.");
		AddProTip ("Use the Build / Terrain tools to flatten out ground if you need more space to build");
		AddProTip ("Select a building and hit DELETE to remove it");
		AddProTip ("You can drag any worker / unit around the map by clicking and dragging on it with RMB");
		AddProTip ("Use Rail Stops to trigger automatic rail cart pickup or dropoff action");
		AddProTip ("Select a worker then hover over a building. You'll see an Inventory panel to specify the desired action.");
		AddProTip ("From this Inventory panel you can drop off a currently held item, or specify items to supply");
		AddProTip ("You can rotate any building at any time - just select it and hit R");
		AddProTip ("You can set an Item Filter on Silos and Rail Carts and other objects to restrict which items get picked up or dropped off.");
		AddProTip ("Houses provide 2 capacity for the first item type actively supplied, and 1 capacity for each additional type");
		AddProTip ("You can clear items on chutes and converyor belts by pressing or holding right mouse button over them");
		AddProTip ("Chutes or converyor belts that lead into buildings will automatically deposit into that building's inventory");
		AddProTip ("Not all items can be rolled in chutes.");
	}

	void AddProTip(string s) {
		proTipsList.Add (s);
	}

	/// <summary>
	/// Registers the title and instructions for each step. A later call for the same state replaces
	/// the earlier entry.
	/// </summary>
	void LoadTutorialData() {
		CreateTutorialItem(TutorialState.BuildBase, "Build Base", "You need a choose a location to place your base.\n" +
			"A good location would be near trees, grain, stone and as much flat land as possible.\n\n" +
			"- Open the Build menu (B)\n" +
			"- Hit 'Building' (D)\n" +
			"- Select 'Base'\n" +
			"- Left click to build");

		CreateTutorialItem(TutorialState.GatherWood, "Gather Wood", "You need Wood to build Houses.\n\n" +
			"Harvest wood from trees and bring it to your base.\n\n" +
			"- Left-click on a Worker to select\n" +
			"- Then Left-click on a Tree to target it\n" +
			"- Worker will chop down tree, bring it back to nearest building, and repeat\n" +
			"- Get enough wood (15) to build a House\n\n" +
			"NOTE: Right-click+Drag to move Camera, and Spacebar to pause / unpause");

		CreateTutorialItem(TutorialState.BuildHouse, "Build a House", "Houses allow you to hire more workers.\n\n" +
			"You can also sell goods to them to earn Gold!\n\n" +
			"- Open the Build menu (B)\n" +
			"- Hit 'Building' (D)\n" +
			"- Select 'House'\n" +
			"- Find a flat 3x3 area\n" +
			"- Left click to build\n\n" +
			"NOTE: Building houses near Grain can be advantageous.");

		CreateTutorialItem(TutorialState.CreateWorker, "Create Worker", "Houses add worker capacity (see top-left panel), so now you can now hire another worker.\n\n" +
			"- Open the Build menu (B)\n" +
			"- Hit 'Workers' (W)\n" +
			"- Select 'Worker' Item (W)\n" +
			"- Place a new Worker on the map.\n\n" +
			"NOTE: Houses can be upgraded to provide additional capacity.");

		CreateTutorialItem(TutorialState.SupplyHouse, "Supply House", "Houses can be supplied with goods to earn Gold and maintain Happiness.\n\n" +
			"Happiness provides a passive bonus (or penalty) to production speed.\n\n" +
			"- Select a Worker (Left Click)\n" +
			"- Left Click+Drag from Grain to House\n" +
			"- Worker will deliver grain to the specified house\n\n" +
			"NOTE: Houses will slowly consume supplied resources.");

		CreateTutorialItem(TutorialState.BuildPath, "Build Path", "Workers move much faster on paths.\n\n" +
			"- Open the Build menu (B)\n" +
			"- Select 'Path' (A)\n" +
			"- Selct 'Foot Path' (F)\n" +
			"- Draw paths on worker routes\n" );

		CreateTutorialItem(TutorialState.BuildLumberMill, "Build Lumber Mill", "Lumber Mills accept Wood and produce Planks, which you need for other buildings.\n\n" +
			"You will also need to collect some Stone into your Base to construct this building.\n\n" +
			"Production buildings also require spare population capacity, so build another House if you are at max population.\n\n" +
			"- Open the Build menu (B)\n" +
			"- Select 'Building' (D)\n" +
			"- Select 'Lumber Mill'\n" +
			"- Find a flat 3x3 area\n" +
			"- Left click to build\n\n" +
			"- NOTE: Building a Lumber Mill will unlock new buildings");

		CreateTutorialItem(TutorialState.BringWoodToLumberMill, "Supply Lumber Mill", "Bring enough Wood to your Lumber Mill to craft a Plank.\n\n" +
			"- Select a worker\n" +
			"- Left-click on a Tree and drag to the Lumber Mill\n" +
			"- Bring 2 wood and the building will produce 1 plank\n\n" +
			"- NOTE: Keep creating more Houses and Workers whenever you can!");

		CreateTutorialItem(TutorialState.CollectPlanks, "Collect Planks", "Bring the planks to your base inventory so you can build more things.\n\n" +
			"- Select a worker\n" +
			"- Hover over the Lumber Mill\n" +
			"- Left-Click and drag from the Plank icon to your base");

		CreateTutorialItem(TutorialState.BuildGrainMill, "Build Grain Mill", "Grain Mills turn Grain into Flour.\n\n" +
			"Flour earns more Gold than grain when sold at Markets and Houses.\n\n" +
			"- Open the Build Menu (B)\n" +
			"- Hit 'Building' (D)\n" +
			"- Select Grain Mill\n" +
			"- Left-click to build in a 3x3 area\n\n" +
			"NOTE: Keep building and upgrading houses to increase Gold income");

		CreateTutorialItem(TutorialState.SellFlour, "Sell Flour", "Now you can produce Flour and sell it at the Market for a premium.\n\n" +
			"- Bring enough Grain to the mill to produce Flour\n" +
			"- Bring that Flour to the Market to sell it\n\n" +
			"NOTE: Flour earns more Gold than grain and supplies Houses for longer.");

		CreateTutorialItem(TutorialState.BuildSchool, "Build School", "A school will help you research many new buildings and technologies.\n\n" +
			"- Gather the necessary resources (see Build menu)\n" +
			"- Find an empty 3x3 grid area and build.\n\n" +
			"- NOTE: Build more houses, mills, and workers if you want to get resources faster");

		CreateTutorialItem(TutorialState.CraftPaper, "Craft Paper", "A new Lumber Mill recipe has unlocked: Paper\n\n" +
			"It's used at the School, and requires wood and water.\n\n" +
			"You can tell a worker to bring water to the mill, OR you can build a new lumber mill next to water and water will automatically be supplied.\n\n" +
			"- Select a Lumber Mill\n" +
			"- Select the 'Paper' recipe\n" +
			"- Bring enough Wood and Water to craft a sheet of paper");

		CreateTutorialItem(TutorialState.CompleteResearch, "Complete Research", "Now, bring the paper to the school to start performing research.\n" +
			"Check the research recipe to find out which other items you need to supply.\n\n" +
			"- Select the School and choose a research option\n" +
			"- Bring Paper and other necessary ingredients\n" +
			"- Craft the recipe enough times to complete the research\n\n" +
			"NOTE: Hit R to view research progress.");

		CreateTutorialItem(TutorialState.BuildMarket, "Build Market", "Markets can be loaded with items, and then nearby Houses will automatically buy from them.\n" +
			"It's much more efficient than delivering goods to individual houses.\n\n" +
			"- Open the Build Menu\n" +
			"- Select Market\n" +
			"- Place in a 3x3 area near some houses.");

		CreateTutorialItem(TutorialState.SupplyMarket, "Supply Market", "- Bring Grain, Plank, or other Goods item to the Market\n" +
			"- Nearby houses will automatically purchase the items they need the most.");

		CreateTutorialItem(TutorialState.UpgradeBase, "Upgrade Base", 
			"Your base can be upgraded to allow you to build more Houses.\n\n" +
			"Upgraded bases also have more storage capacity.\n\n" +
			"- Select the base\n" +
			"- When you have enough resources, hit the Upgrade button\n\n" +
			"NOTE: To speed up resource collection, keep creating more Workers and building / supplying more Houses.");

		CreateTutorialItem(TutorialState.UpgradeHouse, "Upgrade House", 
			"Houses can be upgraded to increase population capacity and accept more valuable types of goods.\n\n" +
			"Upgraded houses also consume items slightly faster.\n\n" +
			"- Select a House\n" +
			"- Hit the Upgrade button\n\n" +
			"NOTE: The house now accepts planks and other supplies which sell for more gold.\n\n" +
			"Hover over the house's 'supplies' panel to see what other kinds of goods it accepts.");

		CreateTutorialItem(TutorialState.SupplyUpgradedHouse, "Supply Upgraded House", 
			"Your upgraded house can now accept 'Shelter' goods, like Planks.\n\n" +
			"Better goods will earn you more Gold, and each supplied Goods category earns you additional Happiness.\n\n" +
			"- Select a Worker\n" +
			"- Hover over your Lumber Mill (or another building that currently has a Plank)\n" +
			"- Left Click+Drag from the Plank icon to your upgraded house.");

		CreateTutorialItem(TutorialState.BuildWorkshop,"Build Workshop", "The Workshop lets you craft units and structures that can greatly automate your village.\n\n" +
			"- Open the Build Menu\n" +
			"- Select Workshop\n" +
			"- Place in a 3x3 area");

		CreateTutorialItem(TutorialState.BuildBarn,"Build Barn", "Barns act as communal storage.\n" +
			"Any items you bring to a barn are usable for player build actions.\n\n" +
			"- Open the Build Menu, Select Barn, and place in a 3x3 area\n\n" +
			"NOTE: If you keep running low on Planks, build another Lumber Mill or make sure you have enough Workers assigned.");

		CreateTutorialItem(TutorialState.BuildWagon, "Create Wagon", "Wagons can move 4 items at a time, but they can not harvest items.\n\n" +
			"- Open the Build menu (B)\n" +
			"- Hit 'Workers' (W)\n" +
			"- Select 'Wagon' Item (G)\n" +
			"- Place a new Wagon on the map.\n\n" +
			"NOTE: You will need to produce Wood Wheels at the Workshop, then bring them to your Base or Barn");

		CreateTutorialItem(TutorialState.BuildChute, "Build Chute", "Chutes can be used to roll resources downhill into buildings.\n\n" +
			"- Open the 'Build' menu\n" +
			"- Select 'Path'\n" +
			"- Select 'Chute'\n" +
			"- Place on the ground.\n\n" +
			"- NOTE: Use Scaffold blocks & ramps to build over uneven terrain.\n" +
			"- By default, chutes will automatically connect. Hit TAB, then R, to rotate a specific rotation direction.");

		CreateTutorialItem(TutorialState.SupplyChute, "Supply Chute", "Workers can be directed to deposit items into chutes.\n" +
			"Natural resources like grain, wood, and stones can be put into chutes.\n\n" +
			"- Select a worker\n" +
			"- Left Click+Drag from a resource to the chute\n\n" +
			"- NOTE: Chutes that connect to buildings will automatically deposit into that building.");


		CreateTutorialItem(TutorialState.FinalState, "End of Tutorial", "That's the end of the tutorial, for now!\n" +
			"Keep completing research, building houses, automating your production, and see if you can bring your village to the final Enlightened state.\n\n" +
			"More information is always available from the Guide.\n\n" +
			"- Press Period to open the help menu and end the tutorial\n\n" +
			"NOTE: Pressing Help while a building, worker, or unit is selected, will jump to that entry.");
	}

	/// <summary>
	/// Builds the locked snapshot by asking Research about every enabled building, structure,
	/// recipe and player-buildable worker item. It adds to the existing lists without clearing them
	/// first. TestNewUnlocks can only report unlocks for entries recorded here, so this must run
	/// before it.
	/// </summary>
	public void LoadCurrentLockedState() {
		foreach (BuildingType buildingType in Data.Instance.buildingTypes) {
			if (Data.IsBuildingEnabled (buildingType)) {
				if (!Research.IsBuildingAvailable (buildingType)) {
					lockedBuildings.Add (buildingType);
				}
			}
		}
		foreach (StructureType structType in Data.Instance.structureTypes) {
			if (Structure.IsEnabled (structType)) {
				if (!Research.IsStructureAvailable (structType)) {
					lockedStructures.Add (structType);
				}
			}
		}
		// Recipes have no IsEnabled helper, so each recipe object is fetched and its enabled field
		// is checked instead.
		foreach (RecipeType recipeType in Recipe.RecipeTypes()) {
			Recipe recipe = Crafting.GetRecipe (recipeType);
			if (!recipe.enabled) {
				continue;
			}
			if (!Research.IsRecipeUnlocked (recipeType)) {
				lockedRecipes.Add (recipeType);
			}
		}
		foreach (ItemType itemType in Data.Instance.workerItemTypes) {
			if (Item.IsBuildableByPlayer (itemType)) {
				if (!Research.IsItemCreationAvailable (itemType)) {
					lockedWorkers.Add (itemType);
				}
			}
		}
	}

	/// <summary>
	/// Clears only building and structure alerts plus the panel's badges. Worker alerts are left as
	/// they are.
	/// </summary>
	public void Reset() {
		this.buildingAlerts.Clear ();
		this.structureAlerts.Clear ();
		Menu.Instance.buildActionPanel.ClearAlerts ();
	}

	/// <summary>
	/// Copies only the building and structure alert lists from a deserialized manager. Its progress
	/// flags and worker alerts are not taken over here.
	/// </summary>
	public void LoadFromManager(TutorialManager savedManager) {
		// reset current info
		this.Reset ();
		buildingAlerts.AddRange (savedManager.buildingAlerts);
		structureAlerts.AddRange (savedManager.structureAlerts);
	}


	/// <summary>
	/// The UI is refreshed only when the list actually changes, so repeated calls for the same type
	/// cost nothing.
	/// </summary>
	public void AddAlert(BuildingType buildingType) {
		if (!this.buildingAlerts.Contains (buildingType)) {
			this.buildingAlerts.Add (buildingType);
			this.AssessActionButtons ();
		}
	}

	public void AddAlert(StructureType structureType) {
		if (!this.structureAlerts.Contains (structureType)) {
			this.structureAlerts.Add (structureType);
			this.AssessActionButtons ();
		}
	}

	/// <summary>
	/// Matches on the exact runtime type of the boxed value, so only ItemType, BuildingType or
	/// StructureType values can return true, and any other object returns false. obj must not be
	/// null, because GetType is called on it.
	/// </summary>
	public bool GetAlertState(System.Object obj) {
		if (obj.GetType () == typeof(ItemType)) {
			return this.workerAlerts.Contains ((ItemType)obj);
		} else if (obj.GetType () == typeof(BuildingType)) {
			return this.buildingAlerts.Contains ((BuildingType)obj);
		} else if (obj.GetType () == typeof(StructureType)) {
			return this.structureAlerts.Contains ((StructureType)obj);
		}

		return false;
	}

	public void AddAlert(ItemType itemType) {
		if (!this.workerAlerts.Contains (itemType)) {
			this.workerAlerts.Add (itemType);
			this.AssessActionButtons ();
		}
	}

	/// <summary>
	/// Each type is stored at most once, so one Remove clears it fully. The UI refresh runs only if
	/// the type was present.
	/// </summary>
	public void RemoveAlert(BuildingType buildingType) {
		if (this.buildingAlerts.Contains (buildingType)) {
			this.buildingAlerts.Remove (buildingType);
			this.AssessActionButtons ();
		}
	}

	public void RemoveAlert(StructureType structureType) {
		if (this.structureAlerts.Contains (structureType)) {
			this.structureAlerts.Remove (structureType);
			this.AssessActionButtons ();
		}
	}

	public void RemoveAlert(ItemType itemType) {
		if (this.workerAlerts.Contains (itemType)) {
			this.workerAlerts.Remove (itemType);
			this.AssessActionButtons ();
		}
	}

	/// <summary>
	/// Asks both the build action panel and the build menu to re-read the alert state after any
	/// change.
	/// </summary>
	public void AssessActionButtons() {
		Menu.Instance.buildActionPanel.TestAlerts ();
		Menu.Instance.buildMenu.TestAlerts ();
	}

	/// <summary>
	/// Reflects the snapshot rather than live research. A building researched since the last
	/// TestNewUnlocks still counts as locked until that method runs.
	/// </summary>
	public bool IsLocked(BuildingType building) {
		return lockedBuildings.Contains (building);
	}

	/// <summary>
	/// Notifies about every snapshot entry that research now allows, then removes those entries.
	/// The removal happens after the loops because changing a list inside its own foreach would
	/// throw InvalidOperationException. The hotbar is refreshed only when a building, structure or
	/// worker item was unlocked.
	/// </summary>
	public void TestNewUnlocks() {

		if (GameManager.Instance.creativeMode) { // don't test in creative mode
			return;
		}

		bool didUnlock = false;
		// building types
		foreach(var type in lockedBuildings) {
			if (Research.IsBuildingAvailable (type)) {
				didUnlock = true;
				NotifyBuildingUnlocked (type);
			}
		}
		foreach(var type in lockedStructures) {
			if (Research.IsStructureAvailable (type)) {
				didUnlock = true;
				NotifyStructureUnlocked (type);
			}
		}
		// recipe types
		foreach(var type in lockedRecipes) {
			// Recipe unlocks do not set didUnlock, so an unlock made only of recipes sends
			// notifications but does not refresh the hotbar.
			if (Research.IsRecipeUnlocked (type)) {
				NotifyRecipeUnlocked (type);
			}
		}
		// item types
		foreach(var type in lockedWorkers) {
			if (Research.IsItemCreationAvailable (type)) {
				didUnlock = true;
				NotifyItemCreationUnlocked (type);
			}
		}

		// clear out all unlocked types
		lockedBuildings.RemoveAll (type => Research.IsBuildingAvailable (type));
		lockedStructures.RemoveAll (type => Research.IsStructureAvailable (type));
		lockedRecipes.RemoveAll (type => Research.IsRecipeUnlocked (type));
		lockedWorkers.RemoveAll (type => Research.IsItemCreationAvailable (type));

		if (didUnlock) {
			Menu.Instance.hotbarPanel.RefreshAll ();
		}
	}

	/// <summary>
	/// Returns early for recipes flagged suppressNotification, so in that case buildings also do
	/// not recalculate their inventory metadata. Research recipes and ordinary recipes get
	/// different wording. The notification lasts 3 seconds.
	/// </summary>
	public void NotifyRecipeUnlocked(RecipeType recipeType) {
		Recipe recipe = Crafting.GetRecipe (recipeType);
		if (recipe.suppressNotification) {
			return;
		}
		string notificationString;
		if (Recipe.IsResearch (recipeType)) {
			notificationString = string.Format ("New research available: {0}", TextDisplay.LabelForRecipeType (recipeType));
		} else {
			notificationString = string.Format ("New recipe unlocked: {0}", TextDisplay.LabelForRecipeType (recipeType));
		}

		Notification alertNotification = new Notification (
			notificationString,
			IconManager.SpriteForRecipe (Crafting.GetRecipe (recipeType)),
			3f);
		Menu.Instance.notificationPanel.PlayOrQueueNotification (alertNotification);
		// After queuing the notice, every existing building recalculates its inventory metadata. A
		// null result from GetAllItems skips this step.
		var allBuildings = BuildingManager.Instance.buildings.GetAllItems ();
		if (allBuildings != null) {
			foreach (Building building in allBuildings) {
				building.RecalculateInventoryMetadata ();
			}
		}
	}

	/// <summary>
	/// Adds the worker alert first, which refreshes the menus, and then queues a 3-second notice.
	/// </summary>
	public void NotifyItemCreationUnlocked(ItemType itemType) {
		AddAlert (itemType);
		Notification alertNotification = new Notification (
			"New item unlocked: " + TextDisplay.LabelForItem (itemType),
			IconManager.SpriteForItem (itemType),
			3f);
		Menu.Instance.notificationPanel.PlayOrQueueNotification (alertNotification);
	}

	/// <summary>
	/// Same pattern as the item version, with the icon taken from IconManager.
	/// </summary>
	public void NotifyBuildingUnlocked(BuildingType buildingType) {
		AddAlert (buildingType);
		Notification alertNotification = new Notification ("New building unlocked: " + TextDisplay.LabelForBuilding (buildingType),
			IconManager.SpriteForBuilding (buildingType),
			3f);
		Menu.Instance.notificationPanel.PlayOrQueueNotification (alertNotification);
	}


	/// <summary>
	/// Takes the icon from the structure definitions and marks the build action panel stale so it
	/// rebuilds.
	/// </summary>
	public void NotifyStructureUnlocked(StructureType structureType) {
		AddAlert (structureType);
		Notification alertNotification = new Notification ("New structure unlocked: " + TextDisplay.LabelForStructureType (structureType),
			                                 Data.Instance.scriptableStructureDefs [structureType].icon,
			                                 3f);
		Menu.Instance.notificationPanel.PlayOrQueueNotification (alertNotification);
		Menu.Instance.buildActionPanel.isStale = true;
	}

	/// <summary>
	/// Picks the current step as the first unmet goal in this chain. Example: with a base built, no
	/// house, and too little for a Lodge, it shows GatherWood. Once the Lodge cost can be paid, the
	/// next call shows BuildHouse. Some steps are guarded by extra conditions. If such a condition
	/// fails, the chain moves on to later goals instead of stopping.
	/// </summary>
	public void AssessState()
	{

		// can ignore tutorial state if tutorial completed.
		if (hasCompletedTutorial) {
			return;
		}

		// While GameManager's countdown is positive, calls are dropped, not queued. A later event
		// or call must run AssessState again.
		if (GameManager.Instance.tutorialAssessCountdown > 0f) {
			return;
		}

		if (!hasBuiltBase) {
			TryAdvance (TutorialState.BuildBase);
			return;
		}

		if (!hasBuiltHouse) {
			// The House step uses BuildingType.Lodge. Affordability decides between the build
			// instruction and the gather-wood instruction.
			if (GameManager.CanPlayerAfford (Crafting.CostForBuilding (BuildingType.Lodge))) {
				TryAdvance (TutorialState.BuildHouse);
			} else {
				TryAdvance (TutorialState.GatherWood);
			}
			return;
		}

		if (!hasCreatedWorker) {
			TryAdvance (TutorialState.CreateWorker);
			return;
		}

		if (!hasSuppliedHouse) {
			TryAdvance (TutorialState.SupplyHouse);
			return;
		}

		if (!hasBuiltFootpath) {
			TryAdvance (TutorialState.BuildPath);
			return;
		}
		 
		if (!hasBuiltLumberMill) {
			TryAdvance (TutorialState.BuildLumberMill);
			return;
		}

		if (!hasCraftedPlank) {
			TryAdvance (TutorialState.BringWoodToLumberMill);
			return;
		}

		if (!hasCollectedPlanks) {
			TryAdvance (TutorialState.CollectPlanks);
			return;
		}

		if (!hasUpgradedHouse) {
			// instruct to upgrade the house
			TryAdvance (TutorialState.UpgradeHouse);
			return;
		}

		if (!hasUpgradedAndSuppliedHouse) {
		// instruct to supply upgraded house with new resource types
			TryAdvance (TutorialState.SupplyUpgradedHouse);
			return;
		}

		if (!hasUpgradedBase) {
			// instruct to upgrade the base
			TryAdvance (TutorialState.UpgradeBase);
			return;
		}

		if (!hasBuiltMarket) {
			TryAdvance (TutorialState.BuildMarket);
			return;
		}

		if (!hasSuppliedMarket) {
			// Shown only while at least one Market exists. Otherwise the chain falls through to
			// the grain mill step.
			if (BuildingManager.Instance.NumBuildingsOfType (BuildingType.Market) >= 1) {
				TryAdvance (TutorialState.SupplyMarket);
				return;
			}
		}

		// tell the player that flour is more valuable than grain and can be cooked.
		if (!hasBuiltGrainMill) {
			TryAdvance (TutorialState.BuildGrainMill);
			return;
		}

		if (!hasSoldFlour) {
			TryAdvance (TutorialState.SellFlour);
			return;
		} 

		if (!hasBuiltWorkshop) { 
			// The Workshop step waits for KnowledgeWoodwork research unless early research is
			// disabled globally. Until then, later goals such as the School can be shown first.
			if (Research.IsCompleted (ItemType.KnowledgeWoodwork) || GameManager.disableEarlyResearch) {
				TryAdvance (TutorialState.BuildWorkshop);
				return;
			}
		}

		if (!hasBuiltBarn) { 
			// Barn and Wagon steps both need an existing Workshop, and the Chute steps need a
			// wagon, so these four are skipped until those exist.
			if (BuildingManager.Instance.NumBuildingsOfType (BuildingType.Workshop) >= 1) {
				TryAdvance (TutorialState.BuildBarn);
				return;
			}
		}

		if (!hasBuiltWagon) { 
			if (BuildingManager.Instance.NumBuildingsOfType (BuildingType.Workshop) >= 1) {
				TryAdvance (TutorialState.BuildWagon);
				return;
			}
		}

		if (!hasBuiltChute) { 
			if (this.hasBuiltWagon) {
				TryAdvance (TutorialState.BuildChute);
				return;
			}
		}

		if (!hasSuppliedChute) { 
			if (this.hasBuiltWagon && hasBuiltChute) {
				TryAdvance (TutorialState.SupplyChute);
				return;
			}
		}

		if (!hasBuiltSchool) {
			TryAdvance (TutorialState.BuildSchool);
			return;
		}

		if (!hasCraftedPaper) {
			TryAdvance (TutorialState.CraftPaper);
			return;
		}

		if (!hasCompletedResearch) {
			TryAdvance (TutorialState.CompleteResearch);
			return;
		}


		// Reaching this point shows the final step. hasCompletedTutorial is only set by Complete,
		// which OnGuideActivated calls from that step.
		if (!hasCompletedTutorial) {
			TryAdvance (TutorialState.FinalState);
			return;
		}


		CompleteCurrent ();

	}


	/// <summary>
	/// Marks the panel complete but leaves hasCompletedTutorial false, so a later AssessState can
	/// still pick a step again.
	/// </summary>
	public void CompleteCurrent() {
		currentState = TutorialState.Completed;
		panel.MarkComplete ();
	}

	/// <summary>
	/// Unlike CompleteCurrent, this sets the saved flag, so later AssessState calls return at once.
	/// </summary>
	public void Complete() {
		Debug.Log ("Mark complete!");
		this.hasCompletedTutorial = true; // not failsafe
		currentState = TutorialState.Completed;
		panel.MarkComplete ();
	}

	/// <summary>
	/// A craft counts only while its own step is showing. Planks or paper crafted earlier do not
	/// set the flag.
	/// </summary>
	public void OnBuildingCrafted(RecipeType type) {
		if (this.currentState == TutorialState.BringWoodToLumberMill && type == RecipeType.SawPlank) {
			this.hasCraftedPlank = true;
			this.AssessState ();
		}

		if (this.currentState == TutorialState.CraftPaper && type == RecipeType.MakePaper) {
			this.hasCraftedPaper = true;
			this.AssessState ();
		}
	}

	/// <summary>
	/// Casts every Lodge to House, so a Lodge building of another class would throw
	/// InvalidCastException. The house flags are set whatever the current step is, but AssessState
	/// runs only on the matching step.
	/// </summary>
	public void OnInventoryChanged(Building b) {
		if (b.type == BuildingType.Lodge) {
			var house = (House)b;
			// check inventory for items
			if (b.inventory.totalItemCount > 0) {
				hasSuppliedHouse = true;
				if (this.currentState == TutorialState.SupplyHouse) {
					AssessState ();
				}
			}
			if (house.progressValueShelter.currentValue > 0f) {
				hasUpgradedAndSuppliedHouse = true;
				if (this.currentState == TutorialState.SupplyUpgradedHouse) {
					AssessState ();
				}
			}
		} else if (b.type == BuildingType.Market) {
			// Trace: if flour reaches the Market while the step is SupplyMarket, only
			// hasSuppliedMarket is set. hasSoldFlour waits for a later inventory change, because
			// the flour check sits in the else branch.
			if (b.inventory.totalItemCount > 0) {
				this.hasSuppliedMarket = true;
				if (this.currentState == TutorialState.SupplyMarket) {
					AssessState ();
				} else {
					// check if sell flour
					if (b.inventory.Count (ItemType.Flour) > 0) {
						hasSoldFlour = true;
						if (this.currentState == TutorialState.SellFlour) {
							AssessState ();
						}
					}
				}
					
			}
		}
	}

	/// <summary>
	/// Before the first house, shared inventory changes re-run AssessState so GatherWood switches
	/// to BuildHouse once the Lodge becomes affordable.
	/// </summary>
	public void OnSharedInventoryChanged() {
		// only assess state when needed
		if (!hasBuiltHouse) {
			AssessState ();
		}

		// A plank in the shared inventory counts only while the CollectPlanks step is showing.
		if (this.currentState == TutorialState.CollectPlanks && !hasCollectedPlanks) {
			if (GameManager.Instance.sharedInventory.Count (ItemType.Plank) > 0) {
				this.hasCollectedPlanks = true;
				this.AssessState ();
			}

		}
	}

	/// <summary>
	/// Only Base and Lodge upgrades are tracked. Other building types are ignored.
	/// </summary>
	public void OnUpgradedBuilding(BuildingType b) {
		if (b == BuildingType.Base) {
			hasUpgradedBase = true;
			if (currentState == TutorialState.UpgradeBase) {
				AssessState ();
			}
		} else if (b == BuildingType.Lodge) {
			hasUpgradedHouse = true;
			if (currentState == TutorialState.UpgradeHouse) {
				AssessState ();
			}
		}
	}

	/// <summary>
	/// Unlike the other handlers, this always runs AssessState, even for building types that set no
	/// flag.
	/// </summary>
	public void OnCreatedBuilding(BuildingType b) {
		if (b == BuildingType.Base) {
			hasBuiltBase = true;
		} else if (b == BuildingType.Lodge) {
			hasBuiltHouse = true;
		} else if (b == BuildingType.LumberMill) {
			hasBuiltLumberMill = true;
		} else if (b == BuildingType.GrainMill) {
			hasBuiltGrainMill = true;
		} else if (b == BuildingType.School) {
			hasBuiltSchool = true;
		} else if (b == BuildingType.Market) {
			hasBuiltMarket = true;
		} else if (b == BuildingType.Barn) {
			hasBuiltBarn = true;
		} else if (b == BuildingType.Workshop) {
			hasBuiltWorkshop = true;
		}
		AssessState ();
	}

	/// <summary>
	/// Foot paths and chutes set their flags. Other path types are ignored.
	/// </summary>
	public void OnCreatedPath(StructureType pathType) {
		if (pathType == StructureType.FootPath) {
			hasBuiltFootpath = true;
			if (currentState == TutorialState.BuildPath) {
				AssessState ();
			}
		} else if (pathType == StructureType.Chute) {
			hasBuiltChute = true;
			if (currentState == TutorialState.BuildChute) {
				AssessState ();
			}
		}
	}

	/// <summary>
	/// Any drop-off to a structure sets the chute flag, whether or not the target is a chute.
	/// </summary>
	public void OnDroppedOffToStructure() {
		hasSuppliedChute = true;
		if (currentState == TutorialState.SupplyChute) {
			AssessState ();
		}
	}


	/// <summary>
	/// The knowledge type is not checked, so any completed research satisfies the research step.
	/// </summary>
	public void OnResearchCompleted(ItemType knowledgeType) {
		hasCompletedResearch = true;
		this.AssessState ();
	}

	/// <summary>
	/// Workers and wagons each set their own flag. Other agent types change nothing.
	/// </summary>
	public void OnSpawnedAgent(ItemType agentType) {
		if (agentType == ItemType.Worker) {
			hasCreatedWorker = true;
			if (currentState == TutorialState.CreateWorker) {
				AssessState ();
			}
		}

		if (agentType == ItemType.Wagon) {
			hasBuiltWagon = true;
			if (currentState == TutorialState.BuildWagon) {
				AssessState ();
			}
		}
	}



	/// <summary>
	/// Shows a new step. If the step is already current, it is shown again only when the panel is
	/// hidden, so a visible panel does not replay its animation on every assessment.
	/// </summary>
	public void TryAdvance(TutorialState nextState) {
		if (nextState != currentState || !panel.IsVisible()) {
			AdvanceToState (nextState);
		}
	}

	/// <summary>
	/// Builds a TutorialItem and stores it by state, replacing any existing entry.
	/// </summary>
	public void CreateTutorialItem(TutorialState state, string title, string instructions) {
		TutorialItem item = new TutorialItem ();

		item.state = state;
		item.title = title;
		item.instructions = instructions;
		tutorialItems [state] = item;

	}


	/// <summary>
	/// currentState is updated before the panel is asked to display, so callbacks from the panel
	/// see the new state.
	/// </summary>
	public void AdvanceToState (TutorialState state) {

		currentState = state;
		panel.TryDisplay (state);

	}

	/// <summary>
	/// Called once the panel has shown a step, and activates that step's alerts.
	/// </summary>
	public void OnStateAnimatedIn(TutorialState state) {
		TutorialItem item;
		if (tutorialItems.TryGetValue (state, out item)) {
			item.ActivateAlerts ();
		}
	}

	/// <summary>
	/// Matches the final step's instruction to open the help menu. Opening the guide from any other
	/// step does nothing here.
	/// </summary>
	public void OnGuideActivated() {
		if (currentState == TutorialState.FinalState) {
			Complete ();
		}
	}

	/// <summary>
	/// Steps to the next enum value by its integer. C# allows any int in the cast, so the result
	/// may not be a named TutorialState.
	/// </summary>
	public void Advance () {
		Debug.Log ("Adv");
		var curNumeric = (int)currentState;

		Debug.Log ("curNumeric " +  curNumeric + " curState " + currentState);
		AdvanceToState ((TutorialState)(curNumeric + 1));

	}

	/// <summary>
	/// Same as Advance but one value back. Below the first value, the cast likewise yields an
	/// unnamed state.
	/// </summary>
	public void Reverse() {
		Debug.Log ("Rev");
		var curNumeric = (int)currentState;
		AdvanceToState ((TutorialState)(curNumeric - 1));
	}

	/// <summary>
	/// Sets flags from the live world rather than from events. Any house with happiness above zero
	/// counts as supplied. Any house with upgradeLevel above zero sets both upgrade flags. The
	/// grain mill and base flags are overwritten with current counts, so they can become false.
	/// </summary>
	public void AssessFlagsFromGameState() {
		var houses = BuildingManager.Instance.buildings.GetList (BuildingType.Lodge); // avoid creating a new array
		if (houses != null) {
			for (int elem = 0; elem < houses.Count; ++elem) {
				var house = (House)houses [elem];
				if (house.currentHappinessProvided > 0) {
					hasSuppliedHouse = true;
				}
				if (house.upgradeLevel > 0) {
					hasUpgradedHouse = true;
					hasUpgradedAndSuppliedHouse = true;
				}
			}
		}

		hasBuiltGrainMill = BuildingManager.Instance.NumBuildingsOfType (BuildingType.GrainMill) > 0;
		hasBuiltBase = BuildingManager.Instance.NumBuildingsOfType(BuildingType.Base) > 0;
	}
}
