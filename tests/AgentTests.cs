using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameScene;

public class AgentTests {
	// Places a building with the cursor.
	static Building Place(BuildingType type, int x, int z) {
		CustomCursor.Instance.TrySetCursor(type);
		Run("point " + x + " 0 " + z, "click", "key Escape");
		return BlockManager.Instance.GetBlock(new GridPos(x, 0, z)).building;
	}

	// A new game on the flat Empty map with stock and research for a lumber mill, a workshop and a belt,
	// and a lodge at (-6,0,6) for their workers.
	static void NewGame() {
		NewEmptyGame();
		GameManager.Instance.AddToShared(new ItemList(new ItemCount(ItemType.Wood, 60), new ItemCount(ItemType.Stone, 40),
			new ItemCount(ItemType.Plank, 20), new ItemCount(ItemType.Gold, 200), new ItemCount(ItemType.ConveyorBelt, 5)));
		Research.DebugSetCompleted(ItemType.KnowledgeMachinery);
		Research.DebugSetCompleted(ItemType.KnowledgeWoodwork);
		Place(BuildingType.Lodge, -6, 6);
	}

	// Selected, the worker at (2,0,0) is dragged from the base to the lumber mill: it carries wood there
	// trip after trip.
	[Fact]
	public void AWorkerCarriesFromTheBaseToABuilding() {
		NewGame();
		Building mill = Place(BuildingType.LumberMill, 6, 4);
		Building home = GameManager.Instance.baseToDisplay;
		int wood = home.inventory.Count(ItemType.Wood);
		Run("point 2 0.5 0", "click", "point 0 1 0", "down", "point 3 1 0", "point 6 1 4", "up");
		ItemAgent worker = (ItemAgent)NavManager.Instance.GetData(new GridPos(2, 0, 0)).occupyingAgent;
		Assert.Equal(BehaviorType.PickUpItem, worker.currentBehavior.type);
		Run("wait 30");
		Assert.True(mill.inventory.Count(ItemType.Wood) + 2 * mill.inventory.Count(ItemType.Plank) >= 2);
		Assert.True(home.inventory.Count(ItemType.Wood) <= wood - 2);
		Assert.Null(Player.LastException);
	}

	// Over a building the selected worker hovers, a panel lists what it takes: the pointer on wood's supply
	// icon and a click send the worker fetching wood for the mill.
	[Fact]
	public void AWorkerSuppliesABuildingFromItsPanel() {
		NewGame();
		Building mill = Place(BuildingType.LumberMill, 6, 4);
		Run("point 2 0.5 0", "click", "point 6 1 4", "hover Action Supply:Wood", "click", "wait 20");
		Assert.True(mill.inventory.Count(ItemType.Wood) + 2 * mill.inventory.Count(ItemType.Plank) >= 2);
		Assert.Null(Player.LastException);
	}

	// Sent onto the top of a support, which no path reaches, the worker at (0,0,2) gives the move up.
	[Fact]
	public void AMoveNoPathReachesIsGivenUp() {
		NewGame();
		Place(BuildingType.LumberMill, 6, 4);
		CustomCursor.Instance.TrySetCursor(StructureType.SupportWalkable);
		Run("point -4 0 4", "click", "key Escape", "point 0 0.5 2", "click", "point -4 1 4", "click", "wait 3");
		ItemAgent worker = (ItemAgent)NavManager.Instance.GetData(new GridPos(0, 0, 2)).occupyingAgent;
		Assert.Equal(BehaviorType.MoveToPosition, worker.commandBehaviors[0].type);
		Assert.Equal(InvalidBehaviorReason.PermanentFailure, worker.commandBehaviors[0].invalidReason);
		Assert.Null(worker.currentBehavior);
	}

	// A belt from the lumber mill's output to the workshop: planks ride it as item movers and go in.
	[Fact]
	public void ABeltCarriesABuildingsOutputIntoTheNext() {
		NewGame();
		CustomCursor.Instance.TrySetCursor(StructureType.ConveyorBelt);
		Run("key R", "key R", "point 6 0 2", "down", "point 6 0 1", "point 6 0 0", "point 6 0 -1", "point 6 0 -2", "frames 1", "up", "key Escape");
		Building mill = Place(BuildingType.LumberMill, 6, 4);
		Building workshop = Place(BuildingType.Workshop, 6, -4);
		mill.inventory.AddItem(ItemType.Wood, 4);
		mill.OnInventoryChanged();
		ItemConveyor mover = null;
		for (int i = 0; i < 600 && null == mover; i++) {
			Run("frames 1");
			mover = AgentManager.Instance.conveyors.Find(c => c.type == ItemType.PhysicalItemMover);
		}
		Assert.Equal(NavPathType.ConveyorBelt, mover.occupiedNode.navPathType);
		Run("wait 30");
		Assert.Equal(2, workshop.inventory.Count(ItemType.Plank) + 2 * workshop.inventory.Count(ItemType.WoodWheel));
		Assert.Empty(AgentManager.Instance.conveyors);
		Assert.Null(Player.LastException);
	}

	static NavData Node(NavPathType pathType) {
		NavData n = new GameObject().AddComponent<NavData>();
		n.navPathType = pathType;
		return n;
	}

	static T Mover<T>(NavData on, int moveDir, ItemType carried) where T : AutoMover {
		GameObject go = new GameObject();
		go.AddComponent<Inventory>();
		T mover = go.AddComponent<T>();
		mover.pathNodes = new List<NavData>();
		mover.occupiedNode = on;
		mover.moveDir = moveDir;
		if (carried != ItemType.None) {
			mover.inventory.AddItem(carried, 1, SlotFilter.None);
		}
		return mover;
	}

	static NavData NextNode(AutoMover mover) {
		Assert.True(mover.TryAddNextAutoNode());
		return mover.pathNodes[mover.pathNodes.Count - 1];
	}

	// Which items move where: sorters and pushers on belts, carts at the end of a rail, and the
	// items a transfer picks.
	[Fact]
	public void ItemRoutingRules() {
		NavData belt = Node(NavPathType.ConveyorBelt);
		NavData north = Node(NavPathType.ConveyorBelt);
		NavData east = Node(NavPathType.ConveyorBelt);
		belt.navNeighbors[GridData.dirN] = north;
		belt.navNeighbors[GridData.dirE] = east;
		belt.parentBlock = new Block();

		Sorter sorter = new GameObject().AddComponent<Sorter>();
		sorter.type = StructureType.Sorter;
		sorter.facingDir = GridData.dirE;
		belt.parentBlock.overlayStructure = sorter;

		// A new sorter is active; without a filter it lets items run straight on.
		Assert.Same(north, NextNode(Mover<PhysicalItemMover>(belt, GridData.dirN, ItemType.Wood)));
		sorter.itemFilter.ChangeValue(ItemType.Stone);
		Assert.Same(east, NextNode(Mover<PhysicalItemMover>(belt, GridData.dirN, ItemType.Stone)));
		Assert.Same(north, NextNode(Mover<PhysicalItemMover>(belt, GridData.dirN, ItemType.Wood)));
		// Other items never take the sorter's side, even when straight on is blocked.
		belt.navNeighbors[GridData.dirN] = null;
		Assert.False(Mover<PhysicalItemMover>(belt, GridData.dirN, ItemType.Wood).TryAddNextAutoNode());
		sorter.ReceiveValue(0);
		Assert.Same(east, NextNode(Mover<PhysicalItemMover>(belt, GridData.dirN, ItemType.Wood)));

		// A pusher sends matching items out sideways and lets them carry on when that side is taken.
		belt.navNeighbors[GridData.dirN] = north;
		Pusher pusher = new GameObject().AddComponent<Pusher>();
		pusher.type = StructureType.Pusher;
		pusher.facingDir = GridData.dirE;
		pusher.itemFilter.ChangeValue(ItemType.Stone);
		belt.parentBlock.overlayStructure = pusher;
		Assert.Same(east, NextNode(Mover<PhysicalItemMover>(belt, GridData.dirN, ItemType.Stone)));
		Assert.Same(north, NextNode(Mover<PhysicalItemMover>(belt, GridData.dirN, ItemType.Wood)));
		east.isOccupied = true;
		Assert.Same(north, NextNode(Mover<PhysicalItemMover>(belt, GridData.dirN, ItemType.Stone)));

		// A rail cart at the end of its line turns back, and never leaves the rails.
		NavData railEnd = Node(NavPathType.Rail);
		NavData railBack = Node(NavPathType.Rail);
		railEnd.navNeighbors[GridData.dirS] = railBack;
		railEnd.navNeighbors[GridData.dirE] = Node(NavPathType.FootPath);
		Assert.Same(railBack, NextNode(Mover<RailCart>(railEnd, GridData.dirN, ItemType.None)));

		// A transfer moves the target's specified item, else the behaviour's list, else the fallback.
		DropOffItem dropoff = new DropOffItem();
		List<ItemType> fallback = new List<ItemType> { ItemType.Plank };
		Assert.Same(fallback, dropoff.TransferItemTypes(fallback));
		dropoff.validItemTypes = new List<ItemType> { ItemType.Wood, ItemType.Stone };
		Assert.Equal(dropoff.validItemTypes, dropoff.TransferItemTypes(fallback));
		dropoff.target.specifiedItem = ItemType.Stone;
		Assert.Equal(new List<ItemType> { ItemType.Stone }, dropoff.TransferItemTypes(fallback));
	}

	// A seed planted as PlantItem does grows, then offers its wood for harvesting.
	[Fact]
	public void APlantedTreeGrowsIntoAHarvestableSource() {
		NewEmptyGame();
		ItemSource tree = BlockManager.Instance.CreateItemSource(ItemType.Wood, new GridPos(6, 0, 6), true);
		tree.InitializeInventory(ItemType.Wood, Item.CapacityForSeed(ItemType.TreeSeeds));
		Assert.False(tree.IsGrown());
		Run("wait 31");
		Assert.True(tree.IsGrown());
		Assert.Contains(tree, BuildingManager.Instance.itemSources);
	}
}
