using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Anything agents can target: buildings, item sources and conveyors. It owns the inventory found
/// on its GameObject, its access points, inhabitants, alert bubble and preview lines.
/// </summary>
public class BehaviorTarget : MonoBehaviour {
	public uint targetID;
	public Inventory inventory;
	public List<AccessPoint> accessPoints;
	public OccupantManager occupantManager;
	public DataLog dataLog;

	public bool isAdjacentTransferAllowed;
	public bool isBeingRemoved;
	public bool isHighlighted;
	public bool isSelected;

	public System.Action<BehaviorTarget> onRemovedDelegate;

	List<PreviewLine> previewLines;
	EntityAlertType entityAlertType;
	WorldspaceAlert entityAlert;

	protected virtual void Awake() {
		if (null == inventory) {
			inventory = GetComponent<Inventory>();
		}
		if (null != inventory) {
			inventory.Init();
		}
		accessPoints = new List<AccessPoint>();
		previewLines = new List<PreviewLine>();
	}

	public virtual string Title() {
		return name;
	}

	public virtual string DetailText() {
		return null;
	}

	public string SelectionMessage() {
		return DetailText();
	}

	public virtual GridPos TargetPos() {
		return new GridPos(transform.position);
	}

	public virtual NavData TargetNavNode() {
		return NavManager.Instance.GetData(TargetPos());
	}

	public Vector3 ArrowTargetPosition() {
		return transform.position;
	}

	public virtual Vector3 CubeHighlightSize() {
		return new Vector3(1f, 1f, 1f);
	}

	public virtual Vector3 HighlightOffset() {
		return Vector3.zero;
	}

	/// <summary>
	/// Null means no restriction.
	/// </summary>
	public virtual List<ItemType> ItemsAccepted() {
		return null;
	}

	public virtual List<ItemType> PriorityItemsRequested() {
		return new List<ItemType>();
	}

	public virtual List<ItemType> ItemsInStorage() {
		return inventory.UniqueOwnedItems();
	}

	public virtual List<ItemType> ItemsPotentiallyAvailableForPickup() {
		return inventory.UniqueOwnedItems();
	}

	public virtual bool ProvidesItem(ItemType t) {
		return inventory.CanSupplyItem(t);
	}

	public virtual bool ShouldSuggestAsDropoff(ItemType t) {
		return inventory.HasSpaceForItem(t, 1, SlotFilter.ExcludeOutput);
	}

	/// <summary>
	/// Refreshes any panel showing this target.
	/// </summary>
	public virtual void OnInventoryChanged() {
		Menu.Instance.TestForStateDisplayChange(this);
	}

	public virtual void CalcOverlayState() {
	}

	public void OnSelectedStateChanged(bool flag) {
		isSelected = flag;
		CalcOverlayState();
	}

	public void OnHighlightStateChanged(bool flag) {
		isHighlighted = flag;
		CalcOverlayState();
	}

	public virtual bool CanRestoreAgentStamina(ItemAgent agent) {
		return false;
	}

	// Inhabitants: only targets given an OccupantManager take any.
	public bool CanAcceptInhabitantType(ItemType type) {
		return null != occupantManager && occupantManager.CanAcceptInhabitantType(type);
	}

	public bool HasSpaceForInhabitant(ItemAgent itemAgent) {
		return null != occupantManager && occupantManager.HasSpaceForInhabitant(itemAgent);
	}

	public void ReserveInhabitantSlot(ItemAgent itemAgent) {
		if (null != occupantManager) {
			occupantManager.ReserveSlot(itemAgent);
		}
	}

	public void CancelReservedSlot(ItemAgent itemAgent) {
		if (null != occupantManager) {
			occupantManager.CancelReservedSlot(itemAgent);
		}
	}

	public virtual List<NavData> SpawnPositions() {
		return new List<NavData>();
	}

	public bool IsSpawnNodeValid(NavData preferredNode, ItemType agentType) {
		return null != preferredNode && !preferredNode.isOccupied && preferredNode.IsPotentiallyWalkable(agentType);
	}

	/// <summary>
	/// The first valid spawn position, or null when none is free.
	/// </summary>
	public virtual NavData AvailableSpawnPos(ItemType agentType) {
		foreach (NavData node in SpawnPositions()) {
			if (IsSpawnNodeValid(node, agentType)) {
				return node;
			}
		}
		return null;
	}

	/// <summary>
	/// Shows one alert bubble for any state but None. Setting the same state again does nothing.
	/// </summary>
	public void SetEntityAlertState(EntityAlertType alertType) {
		if (alertType == entityAlertType) {
			return;
		}
		entityAlertType = alertType;
		if (alertType == EntityAlertType.None) {
			RemoveEntityAlert();
		} else if (null == entityAlert) {
			entityAlert = Menu.GetAlert<WorldspaceAlert>(Menu.Instance.entityAlertPrefab);
		}
		if (null != entityAlert) {
			entityAlert.Load(transform, alertType);
		}
	}

	void RemoveEntityAlert() {
		if (null != entityAlert) {
			Destroy(entityAlert.gameObject);
			entityAlert = null;
		}
	}

	/// <summary>
	/// Lines are made on demand as children of this target and numbered from 0.
	/// </summary>
	public PreviewLine GetPreviewLine(int index) {
		while (previewLines.Count <= index) {
			GameObject line = Instantiate(PrefabManager.Instance.previewLinePrefab, transform);
			previewLines.Add(line.GetComponent<PreviewLine>());
		}
		return previewLines[index];
	}

	public void RemovePreviewLinesAbove(int index) {
		for (int i = previewLines.Count - 1; i >= index; i--) {
			Destroy(previewLines[i].gameObject);
			previewLines.RemoveAt(i);
		}
	}

	/// <summary>
	/// Tells listeners, lets agents drop this target when metadata is updated, frees the ID unless
	/// another target has taken it over, and destroys the object.
	/// </summary>
	public virtual void RemoveFromGame(bool updateMetadata) {
		isBeingRemoved = true;
		if (null != onRemovedDelegate) {
			onRemovedDelegate(this);
		}
		if (updateMetadata) {
			BuildingManager.Instance.RemoveBehaviorTarget(this);
		}
		if (TargetManager.Get(targetID) == this) {
			TargetManager.Remove(targetID);
		}
		RemoveEntityAlert();
		Destroy(gameObject);
	}
}
