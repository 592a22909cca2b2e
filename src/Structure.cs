using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Structure : MonoBehaviour {
	public GridPos ActionPosForCursorHit(int cursorHitDir) { return default; }
	public virtual void Activate() { }
	public void AddPipeDir(int dirInt, bool flag) { }
	public static ItemType AssociatedElement(StructureType type) { return default; }
	protected virtual void Awake() { }
	public static InvalidReason CalcFoundationStateForStructure(StructureType type, GroundFillState dataState) { return default; }
	public virtual void CalcMetadata() { }
	public virtual void CalcNeighborPathConnections() { }
	public static bool CanSupportPathsInSameBlock(StructureType type) { return default; }
	public void ClearPipeDir(int value) { }
	public virtual int DefaultMoveDir() { return default; }
	public virtual GroundFillState FillState() { return default; }
	public virtual StructureData GetData() { return default; }
	public static OffsetType GetNavOffset(StructureType type) { return default; }
	public static bool HasExternalAnchorInGlobalDir(StructureType type, int globalDir, int facingDir) { return default; }
	public static bool HasInternalAnchorInGlobalDir(StructureType type, int offsetDir, int facingDir) { return default; }
	public virtual void Initialize() { }
	public static bool IsBlockRemoveFilterCompatible(StructureType removedStructureType, StructureType type) { return default; }
	public static bool IsCenterNavigable(StructureType type) { return default; }
	public static bool IsConveyorBelt(StructureType potentialStructureType) { return default; }
	public static bool IsDefaultStructure(StructureType cursorStructureType) { return default; }
	public static bool IsDeleteCompatible(StructureType cursorStructureType, StructureType type) { return default; }
	public static bool IsDestructableObstacle(StructureType type) { return default; }
	public static bool IsDirectionAgnostic(StructureType structureType) { return default; }
	public static bool IsEnabled(StructureType structureType) { return default; }
	public static bool IsManaConsumer(StructureType type) { return default; }
	public static bool IsOverlay(StructureType potentialStructureType) { return default; }
	public static bool IsPath(StructureType potentialStructureType) { return default; }
	public static bool IsPhysicalItemPathStructure(StructureType type) { return default; }
	public static bool IsPowerProducer(StructureType type) { return default; }
	public static bool IsSolid(StructureType type) { return default; }
	public ItemType ItemFilter() { return default; }
	public virtual void LoadFromData(StructureData data) { }
	public float NavEdgeHeightForWorldDir(int worldDir) { return default; }
	public virtual void OnCreatedFromCursor(StructureType type) { }
	public void OnPlayerSelected() { }
	public static StructureOverlayLayer OverlayLayerForStructure(StructureType type) { return default; }
	public static NavPathType PathTypeForStructure(StructureType type) { return default; }
	public static NavPathType PathTypeForStructureTop(StructureType type) { return default; }
	public static int PowerConsumed(StructureType type) { return default; }
	public void RemoveAndRefund(bool flag) { }
	public virtual void RemoveFromGame(bool updateMetadata) { }
	public virtual void RemoveNeighborPathsFacingThis() { }
	public void Rotate(bool reverse) { }
	public static StructureType SeedAcceptingStructure(ItemType seedToPlant) { return default; }
	public NavData ThisNode;
	public string Title() { return default; }
	public virtual void UpdatePathRenders() { }
	public static bool UsesAutoPathCursor(StructureType structureType) { return default; }
	public static bool UsesBlockCursor(StructureType type) { return default; }
	public static bool UsesPipeCursor(StructureType type) { return default; }
	public Block block;
	public int facingDir;
	public PowerConduit powerConduit;
	public PowerConsumer powerConsumer;
	public PowerProducer powerProducer;
	public StructureType type;
	public float worldHeight;
}
