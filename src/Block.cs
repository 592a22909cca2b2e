using System.Collections.Generic;
using UnityEngine;

public class Block {

	public GroundType groundType; // for terrain. example: "dirt" dirt -> places grass on it
	public Building building; // render and logic
	public Building obstructingBuilding; // only allows "check for sibling child building" and obfuscated bool for current block, not tracking full outline
	public ItemSource itemSource; // render
	public Structure structure; // render and logic
	public Structure overlayStructure; // render and logic
	public AgentPath pathStructure; // render and logic
	public GridData data; // used for saving, cache
	private GameManager gm { get { return GameManager.Instance; } }
	public PowerStructure powerStructure; //power structures
	
	public bool allowsWaterFill = false;
	
	public WaterBlock water; // render and logic, finite fluid
	public WaterColumn waterColumn; // render only, infinite fluid

	public float speedMultiplier;

	public uint pathPenalty; // used for pathfinding

	public uint pathTag; // set to 0 to untag

	public TreeInstance treeInstance; // just for saving
	public int treeInstanceIndex; // just for saving

	// Debug
	public List<string> debugFlowDirections;
	public List<string> debugOutlets;
	public bool debugIsTop;
	public int debugWaterNeighbors;
	public int debugWaterSources;
	
	public bool isChildBlock = false;

	// LifeCycle

	public Block() {
		data = new GridData();
		debugFlowDirections = new List<string>();
		debugOutlets = new List<string>();
	}
	public TerrainColumn ground { get { return BlockManager.Instance.GetTerrain(Position); } }

	public void LoadGridData(GridPos pos) {
		data.LoadBlockData(this, pos);
	}

	public bool HasTerrain() {
		return !(data.terrainFillState == GroundFillState.None);
	}

	public GridPos Position { get { return data.Position; } }


	// Methods

	public bool HasAnyGameEntity()
	{
		return null != structure ||
				null != building ||
				null != obstructingBuilding ||
				null != water ||
				null != waterColumn ||
				null != itemSource ||
				null != pathStructure ||
				null != overlayStructure;
	}

	public bool IsEmpty() {
		return !HasAnyGameEntity();
	}

	public void WaterNearbyDirt() {
		// check neighbors
		for (int d = 0; d < 8; d++) {
			Block neighbor = NeighborBlock(d);
			if (null != neighbor && neighbor.groundType == GroundType.Dirt) {
				neighbor.SetGroundType(GroundType.Grass);
			}
		}
	}

	public void SetGroundType(GroundType type) {
	}

	void UpdateMaterial() {
	}

	// utility
	public Block NeighborBlock(int dir) {
		return BlockManager.Instance.GetBlock(data.Position.Offset(dir));
	}
	public StructureType AttachedPathStructureType() {
		if(null != pathStructure) {
			return pathStructure.type;
		}
		return StructureType.None;
	}

	public StructureType AttachedStructureType() {
		if (null != structure) {
			return structure.type;
		}
		return StructureType.None;
	}

	public Rail AttachedRail() {
		if(null != pathStructure && pathStructure.type == StructureType.Rail) {
			return (Rail)pathStructure;
		}
		return null;

	}

	/// <summary>
	/// Each reference is cleared after its GameObject is destroyed, so IsEmpty reports true
	/// straight away. obstructingBuilding and powerStructure are left in place.
	/// </summary>
	public void DestroyAttachedComponents() {
		if (null != water) {
			GameObject.Destroy(water.gameObject);
			water = null;
		}

		if (null != waterColumn) {
			GameObject.Destroy(waterColumn.gameObject);
			waterColumn = null;
		}

		if (null != structure) {
			GameObject.Destroy(structure.gameObject);
			structure = null;
		}

		if (null != building) {
			GameObject.Destroy(building.gameObject);
			building = null;
		}

		if (null != itemSource) {
			GameObject.Destroy(itemSource.gameObject);
			itemSource = null;
		}

		if (null != overlayStructure) {
			GameObject.Destroy(overlayStructure.gameObject);
			overlayStructure = null;
		}

		if (null != pathStructure) {
			GameObject.Destroy(pathStructure.gameObject);
			pathStructure = null;
		}
	}

	/// <summary>
	/// A cell left with no entities is destroyed. Otherwise its neighbours' metadata is refreshed.
	/// HasAnyGameEntity does not check powerStructure, so a cell holding only one still counts as
	/// empty.
	/// </summary>
	public void OnComponentRemoved() {
		// called by component destroy functions
		// - triggers block destruction if empty
		if (IsEmpty()) {
			BlockManager.Instance.DestroyBlock(this, true);
		}
		else {
			BlockManager.Instance.UpdateMetadataNear(this);
		}
	}

	public override string ToString() {

		string ret = string.Format("[Block: Position={0}, terrain={1}, structure={2}, path={3}",
			Position, data.terrainFillState, structure, pathStructure);

		return ret;
	}

	// used by BlockBackup
	public bool CanBeSmoothed() { return (null == structure); }


	// pathing

	public NavData GetNode() {
		return NavManager.Instance.GetData(Position);
	}

	/// <summary>
	/// The path layer takes precedence over the base structure when navigating.
	/// </summary>
	public Structure GetNavStructure() {
		if (null != pathStructure) {
			return pathStructure;
		}
		return structure;
	}

	/// <summary>
	/// Overlay, path and base structure recompute their neighbour connections and renders in that
	/// fixed order.
	/// </summary>
	public void CalcPathConnectionsAndDisplay() {
		if (null != overlayStructure) {
			overlayStructure.CalcNeighborPathConnections();
			overlayStructure.UpdatePathRenders();
		}

		if (null != pathStructure) {
			pathStructure.CalcNeighborPathConnections();
			pathStructure.UpdatePathRenders();
		}

		if (null != structure) {
			structure.CalcNeighborPathConnections();
			structure.UpdatePathRenders();
		}
	}

	/// <summary>
	/// Returns the forced travel direction, or -1 when movement is unrestricted. A OneWay overlay
	/// takes priority over conveyor belts and ramp or steep-ramp chutes on the path layer.
	/// </summary>
	public int CalcSpecifiedOneWayDirection() {
		if (null != overlayStructure && overlayStructure.type == StructureType.OneWay) {
			return overlayStructure.facingDir;
		}

		if (null != pathStructure && (pathStructure.type == StructureType.ConveyorBelt || 
                                      pathStructure.type == StructureType.ConveyorBeltCloth || 
                                      pathStructure.type == StructureType.ConveyorBeltMagic)) {
			return pathStructure.facingDir;
		}

		if (null != pathStructure && pathStructure.type == StructureType.Chute) {
			Chute chute = (Chute)pathStructure;
			if (chute.autoPathType == AutoPathType.Ramp || chute.autoPathType == AutoPathType.SteepRamp) {
				return pathStructure.facingDir;
			}
		}

		return -1;
	}

	// Returns true if this fill state can be considered a "base" for objects and other blocks
	public static bool IsBaseFillState(GroundFillState fillState) {

		switch (fillState) {
			case GroundFillState.Full:
			case GroundFillState.PartialRamp:
			case GroundFillState.PartialUneven:
			case GroundFillState.SteepRamp:
			case GroundFillState.SteepUneven:
			case GroundFillState.CliffBase:
				return true;
			case GroundFillState.CliffSide:
			case GroundFillState.None:
			default:
				return false;
		}
	}

	// use for creating a summary NavData
	public static NavPathType GetSummaryNavPathType(GridPos p) {
		// try and find a structure first
		Block block = BlockManager.Instance.GetBlock(p);
		if(null != block) {
			//Building first
			if(null != block.obstructingBuilding) {
				return NavPathType.Unwalkable;
			}
			// path second, always walkable
			if(null != block.pathStructure) {
				return Structure.PathTypeForStructure(block.pathStructure.type);
			}

			// structure third, sometimes walkable
			if (null != block.structure) {
				NavPathType pathType = Structure.PathTypeForStructure(block.structure.type);
				// A structure whose path type is None does not decide the answer, so the terrain
				// checks below still run.
				if(NavPathType.None != pathType) {
					return pathType;
				}
			}

		}

		// nothing here, investigate terrain
		GroundFillData data = BlockManager.Instance.TerrainFillStateForPos(p);
		GroundFillState fillState = data.fillState;
		// A fully filled cell is solid ground, so nothing can walk inside it.
		if(fillState == GroundFillState.Full) {
			return NavPathType.None;
		}

		if(IsBaseFillState(fillState)) {
			return NavPathType.TerrainGrass;
		}

		// no floor, look downward to see if we have a structure
		Block block2 = BlockManager.Instance.GetBlock(p.Down);
		if(null != block2) {
			if (null != block2.pathStructure) {
				NavPathType pathType = Structure.PathTypeForStructureTop(block2.pathStructure.type);
				if (NavPathType.None != pathType) {
					return pathType;
				}
			}
			if(null != block2.structure) {
				NavPathType pathType = Structure.PathTypeForStructureTop(block2.structure.type);
				if(NavPathType.None != pathType) {
					return pathType;
				}
			}
		}

		// if we're here, we have no structure and we have a side-block
		if (fillState != GroundFillState.None) return NavPathType.None;

		// special case for cliff bases
		GroundFillState fillStateBelow = BlockManager.Instance.TerrainFillStateForPos(p.Down).fillState;
		// An empty cell resting on full terrain is treated as the grass surface above it.
		if(fillStateBelow == GroundFillState.Full) {
			return NavPathType.TerrainGrass;
		}

		return NavPathType.None;
    }

	public NavPathType CurrentNavPathType() {
		// currently used for updating tiles as we use this structure, not for initial generation of the tile

		if (null != pathStructure) {
			return Structure.PathTypeForStructure(pathStructure.type);
		}

		return NavPathType.None;
	}

	/// <summary>
	/// The first matching condition wins, in this order: water column, then overhead or top-blocked
	/// structure, then a closed gate, then an item source.
	/// </summary>
	public NavModifier CurrentNavModifier() {
		if (null != waterColumn) {
			return NavModifier.WaterBlocked;
		}

		// check overhead for structures not accepting users
		Block upBlock = NeighborBlock(8);
		if (null != upBlock && null != upBlock.structure && false == Structure.IsCenterNavigable(upBlock.structure.type)) {
			return NavModifier.OverheadBlocked;
		}
		else if (null != structure) {
			if (NavPathType.None != Structure.PathTypeForStructureTop(structure.type)) {
				return NavModifier.OverheadBlocked;
			}
		}

		if (null != overlayStructure && overlayStructure.type == StructureType.PathGate) {
			PathGate gate = (PathGate)overlayStructure;
			if (false == gate.currentBoolValue) {
				return NavModifier.GateBlocked;
			}
		}


		if(null != itemSource) {
			return Item.NavModifierForItemSource(itemSource.item);
		}

		return NavModifier.None;
	}

	// Return a structure that implements LogicStructure
	public LogicStructure GetLogicStructure() {
		if (null != overlayStructure && overlayStructure is LogicStructure) {
			return (LogicStructure)overlayStructure;
		}
		else if (null != structure && structure is LogicStructure) {
			return (LogicStructure)structure;
		}

		return null;
	}
	
	/// <summary>
	/// Any obstructing building accepts power, whatever type is asked for. A WaterWheel structure
	/// is also accepted when a DriveShaft is requested.
	/// </summary>
	public bool IsPowerNodeAccepter(StructureType structureType) {
		if (null != structure) {
			if (structure.type == structureType)
				return true;

			if (structureType == StructureType.DriveShaft && structure.type == StructureType.WaterWheel) {
				return true;
			}

			return false;
		}
		else if (null != obstructingBuilding) {
			return true;

		}

		return false;
	}

	// Check for a building on this block, either the root actual building instance
	// or an obstruction object from a multi-space building
	public Building GetBuilding() {
		if (null != building) {
			return building;
		}

		return obstructingBuilding;
	}

	/// <summary>
	/// Decides how a new structure of the given type fits this cell's layers. Buildings,
	/// obstructions and item sources block every type, then overlays, paths and base structures are
	/// each checked against their own slot.
	/// </summary>
	public StructureLayerResult LayerResultForPotentialStructure(StructureType potentialStructureType) {
		// blocked by buildings
		if (null != building || null != obstructingBuilding) {
			return StructureLayerResult.Block;
		}
		if(null != itemSource) {
			return StructureLayerResult.Block;
		}

		// attempting to build an overlay
		if (Structure.IsOverlay(potentialStructureType)) {
			// layer available?
			if(null != overlayStructure) {
				// is this an upgrade path?
				if(overlayStructure.type == potentialStructureType) {
					return StructureLayerResult.Replace;
				}
				// blocked
				return StructureLayerResult.Block;
			}
			// free overlay slot
			return StructureLayerResult.DefaultValid;
		}
		if(Structure.IsPath(potentialStructureType)) {
			// already have a pathway?
			if (null != pathStructure) {
				// can add a rail to an existing rail
				if (pathStructure.type == potentialStructureType && false == Structure.IsConveyorBelt(potentialStructureType) && pathStructure is MultiPath) {
					return StructureLayerResult.Append;
				}

				// is this an upgrade path?
				StructureEquivalenceLayer potentialLayer = Data.GetStructureDef(potentialStructureType).equivalenceLayer;
				StructureEquivalenceLayer currentLayer = Data.GetStructureDef(pathStructure.type).equivalenceLayer;
				// Anything in the same equivalence layer, or any existing worker path, is
				// replaced. Because this runs first, building the same type again is Replace here,
				// and the Ignore below is only reached when the types match but the layers differ.
				if (potentialLayer == currentLayer || currentLayer == StructureEquivalenceLayer.WorkerPaths) {
					return StructureLayerResult.Replace;
				}

				// making the same thing? do nothing
				if (pathStructure.type == potentialStructureType) {
					return StructureLayerResult.Ignore;
				}

				// blocked
				return StructureLayerResult.Block;
			}

			// free path slot
			// stacked paths over basic structures 
			if (null != structure && !Structure.CanSupportPathsInSameBlock(structure.type)) {
				return StructureLayerResult.Block;
			}

			return StructureLayerResult.DefaultValid;
		}
		else {
			// blocked by base
			if (null != structure) return StructureLayerResult.Block;

			// path upgrade
			if(null != pathStructure) {
				// A base structure with no walkable path type can sit alongside an existing path.
				// A walkable one may only replace a FootPath or Road.
				if(Structure.PathTypeForStructure(potentialStructureType) == NavPathType.None) {
					return StructureLayerResult.DefaultValid;
				}
				if(pathStructure.type == StructureType.FootPath || pathStructure.type == StructureType.Road) {
					return StructureLayerResult.Replace;
				}
				return StructureLayerResult.Block;
			}
			// base structure valid
			return StructureLayerResult.DefaultValid;
		}
	}

	public bool QualifiesForTerrainEdgeConnection() { return (null == structure && null == pathStructure); }
}
