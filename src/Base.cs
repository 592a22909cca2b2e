/*
 * Sets up the base building: unless shared storage is on, it uses the player's inventory, and it
 * grows that storage with each upgrade level. It first tries to spawn agents at a grid cell chosen
 * from the camera's rotation, then falls back to the parent logic. Upgrade readiness is flagged
 * only when the next upgrade cost is affordable.
 */
using System.Collections.Generic;
using UnityEngine;

public class Base : Building {
    protected override void Awake() {
        base.Awake();

        // Without shared storage, the base swaps its own inventory for the player inventory, so
        // deposits and consumption go straight to the player's items.
        if (!GameManager.useSharedStorageInventory) {
            inventory = GameManager.Instance._playerInventory;
            inventory.consumesItems = true;
            inventory.depositsToPlayer = true;
        }
    }

	public override NavData AvailableSpawnPos(ItemType agentType) {
		// Rounds the camera rotation to the nearest quarter turn, for example 100 degrees gives
		// floor(145 / 90) = 1, so one step.
		int cameraSteps = Mathf.FloorToInt((CameraManager.Instance.playerRotation + 45f) / 90f) % 4;
		cameraSteps = GridData.Inverse(cameraSteps);
		GridPos p0;
		GridPos p2 = this.block.Position;
		GridPos p1 = p2.Offset(cameraSteps);
		// The preferred spawn cell is two Offset steps from the base's block, taken in the
		// inverted camera direction.
		p0 = p1.Offset(cameraSteps);
		NavData preferredNode = NavManager.Instance.GetData(p0);
		if (IsSpawnNodeValid(preferredNode, agentType)) {
			Debug.Log("  valid! " + preferredNode);
			return preferredNode;
		}
		return base.AvailableSpawnPos(agentType);
	}

	public override void TestAlertState() {
		List<ItemList> upgrades = Data.UpgradesForBuilding(type);
		if (upgradeLevel < upgrades.Count) {
			ItemList upgradeCost = upgrades[upgradeLevel];
			if (GameManager.CanPlayerAfford(upgradeCost)) {
				SetEntityAlertState(EntityAlertType.UpgradeReady);
				return;
			}
		}
		base.TestAlertState();
	}

	public override void OnUpgraded(Recipe upgradeRecipe) {
		base.OnUpgraded(upgradeRecipe);
		ResizeInventory();
	}

	public void ResizeInventory() {
		// Capacity grows linearly with level: level 0 passes 4 and 100, and level 2 passes 12 and
		// 300.
		inventory.ExpandStorage((upgradeLevel + 1) * 4, (upgradeLevel + 1) * 100);
		if (Menu.Instance.selectionPanel.IsShowing(this)) {
			Menu.Instance.selectionPanel.Refresh();
		}
	}
}
