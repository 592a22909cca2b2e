using UnityEngine;

/// <summary>
/// A placed structure on one block: in its structure, path or overlay slot (see IsPath and
/// IsOverlay). The per-type rules below come from Data's tables, or from the structure definition
/// where only that holds them.
/// </summary>
public class Structure : MonoBehaviour {
	public StructureType type;
	public Block block;
	public int facingDir;
	public float worldHeight;

	public PowerConduit powerConduit;
	public PowerConsumer powerConsumer;
	public PowerProducer powerProducer;

	public NavData ThisNode { get { return NavManager.Instance.GetData(block.Position); } }

	#region Type rules

	public static bool IsPath(StructureType potentialStructureType) {
		return Data.CategoryForStructure(potentialStructureType) == StructureCategory.Path;
	}

	public static bool IsOverlay(StructureType potentialStructureType) {
		return Data.CategoryForStructure(potentialStructureType) == StructureCategory.Overlay;
	}

	// Neither path nor overlay: it takes the block's structure slot.
	public static bool IsDefaultStructure(StructureType cursorStructureType) {
		return Data.CategoryForStructure(cursorStructureType) == StructureCategory.None;
	}

	public static bool IsEnabled(StructureType structureType) {
		return Data.IsStructureEnabled(structureType);
	}

	public static NavPathType PathTypeForStructure(StructureType type) {
		return Data.PathTypeForStructure(type);
	}

	public static NavPathType PathTypeForStructureTop(StructureType type) {
		return Data.PathTypeForStructureTop(type);
	}

	public static bool UsesBlockCursor(StructureType type) {
		return Data.UsesBlockCursor(type);
	}

	public static bool IsDirectionAgnostic(StructureType structureType) {
		return Data.IsDirectionAgnostic(structureType);
	}

	// Rails are laid segment by segment with a chosen or derived path direction.
	public static bool UsesAutoPathCursor(StructureType structureType) {
		return structureType == StructureType.Rail;
	}

	// Pipes are dragged out as a run (BlockManager.CreatePipesFromCursor).
	public static bool UsesPipeCursor(StructureType type) {
		return type == StructureType.ManaPipe || type == StructureType.SteamPipe;
	}

	public static bool IsConveyorBelt(StructureType potentialStructureType) {
		return potentialStructureType == StructureType.ConveyorBelt
			|| potentialStructureType == StructureType.ConveyorBeltCloth
			|| potentialStructureType == StructureType.ConveyorBeltMagic;
	}

	// Paths that carry physical items rather than walkers.
	public static bool IsPhysicalItemPathStructure(StructureType type) {
		NavPathType pathType = PathTypeForStructure(type);
		return pathType == NavPathType.ConveyorBelt || pathType == NavPathType.Chute;
	}

	// Types of the same equivalence layer count as one kind; layerless types only match themselves.
	public static bool IsBlockRemoveFilterCompatible(StructureType removedStructureType, StructureType type) {
		if (removedStructureType == type) {
			return true;
		}
		StructureEquivalenceLayer layer = Data.EquivalenceLayerForStructure(removedStructureType);
		return layer != StructureEquivalenceLayer.None && layer == Data.EquivalenceLayerForStructure(type);
	}

	public static bool IsDeleteCompatible(StructureType cursorStructureType, StructureType type) {
		return IsBlockRemoveFilterCompatible(cursorStructureType, type);
	}

	// A base structure whose own cell is transparent to pathing leaves room for a path.
	public static bool CanSupportPathsInSameBlock(StructureType type) {
		return PathTypeForStructure(type) == NavPathType.None;
	}

	// Walkers can pass through the cell unless the structure fills it unwalkably.
	public static bool IsCenterNavigable(StructureType type) {
		return PathTypeForStructure(type) != NavPathType.Unwalkable;
	}

	// Solid full blocks stop water; bridges, open scaffolds and ducts do not.
	public static bool IsSolid(StructureType type) {
		return Data.FillStateForStructure(type) == GroundFillState.Full
			&& PathTypeForStructure(type) == NavPathType.Unwalkable;
	}

	// No agent can clear obstacles (NavData.CanDestroyObstacles), so no structure is one.
	public static bool IsDestructableObstacle(StructureType type) {
		return false;
	}

	// Ramps carry their node at half height; everything else sits on the terrain.
	public static OffsetType GetNavOffset(StructureType type) {
		GroundFillState fill = Data.FillStateForStructure(type);
		if (fill == GroundFillState.PartialRamp || fill == GroundFillState.SteepRamp) {
			return OffsetType.BlockHalf;
		}
		return OffsetType.TerrainAverage;
	}

	public static StructureOverlayLayer OverlayLayerForStructure(StructureType type) {
		return Data.GetStructureDef(type).overlayLayer;
	}

	// Overlays and pipes hang in their layer; anything else needs ground or a block under it.
	public static InvalidReason CalcFoundationStateForStructure(StructureType type, GroundFillState dataState) {
		if (IsOverlay(type) || UsesPipeCursor(type) || Block.IsBaseFillState(dataState)) {
			return InvalidReason.None;
		}
		return InvalidReason.NeedsSupportBlock;
	}

	// Anchor dirs are local to the facing: 0 front, 2 back, 1 and 3 the sides, 8 top, 9 base.
	public static bool HasInternalAnchorInGlobalDir(StructureType type, int offsetDir, int facingDir) {
		return Data.AnchorsForPattern(Data.AnchorPatternForStructure(type))
			.Contains(GridData.LocalDirFromGlobalFacing(offsetDir, facingDir));
	}

	public static bool HasExternalAnchorInGlobalDir(StructureType type, int globalDir, int facingDir) {
		return Data.AnchorsForPattern(Data.GetStructureDef(type).externalAnchorPattern)
			.Contains(GridData.LocalDirFromGlobalFacing(globalDir, facingDir));
	}

	public static bool IsPowerProducer(StructureType type) {
		return type == StructureType.WaterWheel;
	}

	// No structure draws power yet.
	public static int PowerConsumed(StructureType type) {
		return 0;
	}

	// The element overlays that feed a building (ManaConsumer.LinkBuilding).
	public static bool IsManaConsumer(StructureType type) {
		return type == StructureType.ManaConsumer || AssociatedElement(type) != ItemType.None;
	}

	public static ItemType AssociatedElement(StructureType type) {
		switch (type) {
			case StructureType.FireConsumer: return ItemType.PurifiedFire;
			case StructureType.WaterConsumer: return ItemType.PurifiedWater;
			case StructureType.EarthConsumer: return ItemType.PurifiedEarth;
			case StructureType.AirConsumer: return ItemType.PurifiedAir;
		}
		return ItemType.None;
	}

	// Seeds or seed filters map to the structure they are planted on.
	public static StructureType SeedAcceptingStructure(ItemType seedToPlant) {
		if (seedToPlant == ItemType.FilterFarmSeeds || Item.MatchesFilter(seedToPlant, ItemType.FilterFarmSeeds)) {
			return StructureType.FarmTile;
		}
		if (seedToPlant == ItemType.FilterTreeSeeds || Item.MatchesFilter(seedToPlant, ItemType.FilterTreeSeeds)) {
			return StructureType.TreePlanter;
		}
		return StructureType.None;
	}

	#endregion

	protected virtual void Awake() {
	}

	public virtual void Initialize() {
	}

	public virtual void OnCreatedFromCursor(StructureType type) {
	}

	public virtual void CalcMetadata() {
	}

	public virtual void CalcNeighborPathConnections() {
	}

	public virtual void UpdatePathRenders() {
	}

	public virtual void RemoveNeighborPathsFacingThis() {
	}

	// Pipe directions are kept by the pipe types that use them.
	public virtual void AddPipeDir(int dirInt, bool isOutlet) {
	}

	public virtual void ClearPipeDir(int dirInt) {
	}

	public virtual void Activate() {
	}

	public void OnPlayerSelected() {
	}

	public virtual int DefaultMoveDir() {
		return facingDir;
	}

	public virtual GroundFillState FillState() {
		return Data.FillStateForStructure(type);
	}

	public string Title() {
		return TextDisplay.LabelForStructureType(type);
	}

	// The seed filter of structures that are planted on.
	public ItemType ItemFilter() {
		switch (type) {
			case StructureType.FarmTile: return ItemType.FilterFarmSeeds;
			case StructureType.TreePlanter: return ItemType.FilterTreeSeeds;
		}
		return ItemType.None;
	}

	public GridPos ActionPosForCursorHit(int cursorHitDir) {
		return block.Position.Offset(cursorHitDir);
	}

	/// <summary>
	/// Height of an edge (0-3) or corner (4-7) above worldHeight. Full structures fill the block;
	/// ramps are low at the front and high at the back, a steep ramp rising two blocks.
	/// </summary>
	public float NavEdgeHeightForWorldDir(int worldDir) {
		GroundFillState fill = FillState();
		if (fill == GroundFillState.Full) {
			return GridPos.blockHeight;
		}
		if (fill != GroundFillState.PartialRamp && fill != GroundFillState.SteepRamp) {
			return 0f;
		}
		float rise = fill == GroundFillState.SteepRamp ? 2f * GridPos.blockHeight : GridPos.blockHeight;
		switch (GridData.LocalDirFromGlobalFacing(worldDir, facingDir)) {
			case GridData.dirS:
			case GridData.dirSE:
			case GridData.dirSW:
				return rise;
			case GridData.dirE:
			case GridData.dirW:
				return rise * 0.5f;
		}
		return 0f;
	}

	public void Rotate(bool reverse) {
		facingDir = GridData.Rotate(facingDir, reverse ? -1 : 1);
		transform.rotation = GridData.RotationForDir(facingDir);
		BlockManager.Instance.UpdateMetadataNear(block);
	}

	public void RemoveAndRefund(bool updateMetadata) {
		if (!GameManager.Instance.creativeMode) {
			GameManager.Instance.AddToShared(Crafting.GetStructureCost(type));
			Menu.Instance.inventoryPanel.isStale = true;
		}
		RemoveFromGame(updateMetadata);
	}

	/// <summary>
	/// Frees the block slot and the manager entry and destroys the object. With updateMetadata the
	/// block refreshes its neighbours and the power network is rebuilt without this structure.
	/// </summary>
	public virtual void RemoveFromGame(bool updateMetadata) {
		BuildingManager.Instance.RemoveStructure(this);
		if (block.overlayStructure == this) {
			block.overlayStructure = null;
		} else if (block.pathStructure == this) {
			block.pathStructure = null;
		} else if (block.structure == this) {
			block.structure = null;
		}
		Destroy(gameObject);

		if (updateMetadata) {
			block.OnComponentRemoved();
			if (null != powerConduit) {
				powerConduit.RecalcParentNetwork();
			} else if (null != powerConsumer) {
				powerConsumer.RecalcParentNetwork();
			} else if (null != powerProducer) {
				powerProducer.RecalcParentNetwork();
			}
		}
	}

	public virtual StructureData GetData() {
		StructureData data = new StructureData();
		data.type = type;
		data.position = PositionData.Write(block.Position);
		data.facingDir = facingDir;
		return data;
	}

	// Type, position and facing are restored by creating the structure from the data.
	public virtual void LoadFromData(StructureData data) {
	}
}
