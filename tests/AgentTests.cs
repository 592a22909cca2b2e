using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AgentTests {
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
}
