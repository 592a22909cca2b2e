using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BehaviorTarget : MonoBehaviour {
	public UnityEngine.Vector3 ArrowTargetPosition() { return default; }
	public virtual NavData AvailableSpawnPos(ItemType agentType) { return default; }
	protected virtual void Awake() { }
	public virtual void CalcOverlayState() { }
	public bool CanAcceptInhabitantType(ItemType type) { return default; }
	public virtual bool CanRestoreAgentStamina(ItemAgent agent) { return default; }
	public void CancelReservedSlot(ItemAgent itemAgent) { }
	public virtual UnityEngine.Vector3 CubeHighlightSize() { return default; }
	public virtual string DetailText() { return default; }
	public PreviewLine GetPreviewLine(int index) { return default; }
	public bool HasSpaceForInhabitant(ItemAgent itemAgent) { return default; }
	public virtual UnityEngine.Vector3 HighlightOffset() { return default; }
	public bool IsSpawnNodeValid(NavData preferredNode, ItemType agentType) { return default; }
	public virtual List<ItemType> ItemsAccepted() { return default; }
	public virtual List<ItemType> ItemsInStorage() { return default; }
	public virtual List<ItemType> ItemsPotentiallyAvailableForPickup() { return default; }
	public void OnHighlightStateChanged(bool flag) { }
	public virtual void OnInventoryChanged() { }
	public void OnSelectedStateChanged(bool flag) { }
	public virtual List<ItemType> PriorityItemsRequested() { return default; }
	public virtual bool ProvidesItem(ItemType t) { return default; }
	public virtual void RemoveFromGame(bool updateMetadata) { }
	public void RemovePreviewLinesAbove(int index) { }
	public void ReserveInhabitantSlot(ItemAgent itemAgent) { }
	public string SelectionMessage() { return default; }
	public void SetEntityAlertState(EntityAlertType entityAlertType) { }
	public virtual bool ShouldSuggestAsDropoff(ItemType t) { return default; }
	public virtual List<NavData> SpawnPositions() { return default; }
	public virtual NavData TargetNavNode() { return default; }
	public virtual GridPos TargetPos() { return default; }
	public virtual string Title() { return default; }
	public List<AccessPoint> accessPoints;
	public DataLog /*guess*/ dataLog;
	public Inventory inventory;
	public bool isAdjacentTransferAllowed;
	public bool isBeingRemoved;
	public bool isHighlighted;
	public bool isSelected;
	public OccupantManager /*guess*/ occupantManager;
	public System.Action<BehaviorTarget> onRemovedDelegate; /*unknown: delegate type; used with += / -= of void(BehaviorTarget) methods*/
	public uint targetID;
	
}
