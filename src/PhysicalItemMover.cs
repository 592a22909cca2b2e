/*
 * Conveyor-type mover that carries one item along conveyor belts and chutes and shows that item's
 * prefab under renderAnchor. On chutes, downhill slope adds speed up to a cap of 10; on other path
 * types, speed is reset to 3. The mover removes itself once its inventory is empty or when the
 * item has no prefab. SpawnFromTarget creates a mover, puts one item in it, takes that item from
 * the source target's inventory and sets the starting direction from the source node.
 */
using UnityEngine;

public class PhysicalItemMover : AutoMover {
	public ItemType displayedItemType;

	public Transform renderAnchor;
	public GameObject renderObject;

	public bool isRollable;

	public PhysicalItemMover () {
	}

	// MARK: - Movement
	protected override void UpdateMove () {
		// Slope affects speed only while moving; other states go straight to the base update.
		if (moveState == MoveState.Moving) {
			UpdateSpeedFromSlope();
		}
		base.UpdateMove();
	}

	public ItemCount GetItemCount () {
		return new ItemCount(displayedItemType, 1);
	}

	protected override void ApplyCoastFriction () {
		// When moveDir is not -1, coasting raises speed by the elapsed game time instead of
		// lowering it, with a floor of 1.
		if (moveDir != -1) {
			debugFriction = 1f;
			currentMoveSpeed += TimeManager.deltaGameTime;
			if (currentMoveSpeed < 1f) {
				currentMoveSpeed = 1f;
			}
		}
	}

	public override void LoadFromData (AgentData data) {
		base.LoadFromData(data);
		ConfigureForInventory();
	}

	// MARK: - Inventory handling
	public override void ConfigureForInventory () {
		ItemType item = inventory.AnyItem();
		// Returns early when the shown item already matches, so the render object is not rebuilt.
		if (item == displayedItemType) {
			return;
		}
		displayedItemType = item;

		// Rollability decides chute access in IsCompatibleWithPotentialNextNode.
		isRollable = Item.MatchesFilter(item, ItemType.FilterRollable);
		GameObject prefab = PrefabManager.ItemPrefab(displayedItemType);
		// With no prefab the mover is removed from the game; displayedItemType has already been
		// updated by then.
		if (null == prefab) {
			Debug.LogError("Unable to instantiate null prefab for " + displayedItemType + " at location " + this.transform.position);
			RemoveFromGame(true);
			return;
		}
		// The old model is destroyed before the new one is made, so this code keeps one model
		// under renderAnchor.
		if (null != renderObject) {
			Destroy(renderObject);
		}

		renderObject = Instantiate(prefab, renderAnchor);
		renderObject.transform.localPosition = new Vector3(0, 0, 0);
		renderObject.name = "Physical Item " + displayedItemType;
		renderObject.gameObject.SetActive(true);
	}

	public override bool IsCompatibleWithPotentialNextNode (NavData node) {
		// Conveyor belts accept any item, chutes accept only rollable items, and every other path
		// type is refused.
		if (node.navPathType == NavPathType.ConveyorBelt) {
			return true;
		}
		if (node.navPathType == NavPathType.Chute && isRollable) {
			return true;
		}
		return false;
	}

	public override void OnMoveDirChanged () {
		base.OnMoveDirChanged();
		if (terrainNode.navPathType == NavPathType.Chute) {
			// A direction change on a chute caps speed at 3: a mover at 8 drops to 3, while one at
			// 2 keeps 2.
			currentMoveSpeed = Mathf.Min(currentMoveSpeed, 3f);
		}
	}

	protected override void RecalcMoveSpeedForTerrain () {
		if (terrainNode.navPathType == NavPathType.Chute) {
			// With a slope of -0.4, each recalculation adds 2, so speed 9 becomes 11 and is
			// clamped to 10. A flat or uphill slope adds nothing, but the clamp still applies.
			float slope = CurrentSlope();
			if (slope < 0f) {
				currentMoveSpeed += slope * -5f;
			}
			if (currentMoveSpeed > 10f) {
				currentMoveSpeed = 10f;
			}
		} else {
			currentMoveSpeed = 3f;
		}
	}

	public override void OnInventoryChanged () {
		base.OnInventoryChanged();
		// This runs on every inventory change, including the one during SpawnFromTarget, and
		// removes the mover once nothing is left.
		if (inventory.Count() <= 0) {
			RemoveFromGame(true);
		}
	}

	// MARK: - Spawn Support
	public static void SpawnFromTarget (BehaviorTarget sourceTarget, NavData sourceNode, NavData initialOccupiedNode, ItemType item) {
		//	Create a new mover
		PhysicalItemMover mover = (PhysicalItemMover)AgentManager.Instance.CreateConveyor(ItemType.PhysicalItemMover, initialOccupiedNode);

		//	Add appropriate item
		mover.inventory.AddItem(item, 1, SlotFilter.None);
		// The item is added before this call; otherwise the empty-inventory check would remove the
		// new mover at once.
		mover.OnInventoryChanged();

		// Set Render
		mover.ConfigureForInventory();

		//	Subtract from target's inventory
		sourceTarget.inventory.RemoveItem(item, 1);
		// Exactly one unit leaves the source, and only after the mover holds it.
		sourceTarget.OnInventoryChanged();

		mover.InitializeFromOutput(sourceNode);

		//	Set Move Dir
		mover.moveDir = initialOccupiedNode.MovingDirFrom(sourceNode);
		mover.ignoreSlope = true;
	}
}
