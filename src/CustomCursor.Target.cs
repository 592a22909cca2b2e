using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CursorTarget {

	public bool isAssigned;										// if this has been set from a value, or defaults to unset
	public GameObject gameObject;								// targeted GameObject
	public TerrainRevealTrigger revealTrigger;					// TerrainRevealTrigger if hovered, otherwise empty
	public BehaviorTarget behaviorTarget;						// BehaviorTarget if hovered, otherwise empty
	public ItemSource itemSource;								// ItemSource if hovered, otherwise empty
	public ItemConveyor conveyor;								// ItemConveyor if hovered, otherwise empty
	public ItemAgent agent;										// ItemAgent if hovered, otherwise empty
	public Building building;									// Building if hovered, otherwise empty
	public Structure structure;									// Structure if hovered, otherwise empty
	public Structure overlayStructure;							// Overlay Structure if hovered, otherwise empty
	public Structure pathStructure;								// Path Structure if hovered, otherwise empty
	public TargetItemIcon itemTargetIcon;						// Target Item Icon if hovered, otherwise empty

	public GridPos actionPosition;								// the GridPos to perform an action on.
																// This could be a different position than the hit position
																// for example, UI hover over a logic board has a higher actionHeight
																// This also differs from hitPos for things like pipes and conveyors
																// whose graphic radius is different from their action radius
	public GridPos hitPos;										// the position of the block hit (not adjusted with offset or radius)
	public Vector3 hitVector;									// the Vector position of the ray hit, used for offsetting
	public GridData debugBlockData;

	// Wrapper for hit gridY and hit dir ints
	// Required for structure placement logic
	public int cursorHitGridY;
	public int cursorHitDir;

	public CursorTarget() {
		// no-op
	}

	public Vector3 WorldVector() {
		return ArrowTargetPosition();
	}
	public Vector3 ArrowTargetPosition() {
		// A target without a GameObject, such as one set from a nav node, reports the origin.
		if (null == gameObject) {
			return Vector3.zero;
		}
		if (null != behaviorTarget) {
			return behaviorTarget.ArrowTargetPosition();
		}
		return actionPosition.WorldVector;
	}

	public void SetTarget(BehaviorTarget otherTarget) {
		// Passing a zero vector, height and direction means a BehaviorTarget set this way only
		// matches targets with those same zero values.
		Set(otherTarget.gameObject,Vector3.zero,0, 0);
	}

	public Block GetHitBlock() {
		return BlockManager.Instance.GetBlock(hitPos);
	}

	public string Title() {
		if (isAssigned) {
			if (null != behaviorTarget) {
				return behaviorTarget.Title();
			}
			if (null != overlayStructure) {
				return overlayStructure.Title();
			}
			if (null != pathStructure) {
				return pathStructure.Title();
			}
			if (null != structure) {
				return structure.Title();
			}
		}
		return TextDisplay.RawText("None");
	}

	public Block GetActionBlock() {
		return BlockManager.Instance.GetBlock(actionPosition);
	}

	public bool IsLogicTarget() {
		return null != gameObject && null != gameObject.GetComponent<LogicPlane>();
	}

	public bool IsTerrainTarget() {
		return null != gameObject && null != gameObject.GetComponent<Terrain>();
	}
	public Structure GetActionStructure() {
		Block actionBlock = GetActionBlock();
		if (actionBlock == null) {
			return null;
		}
		if (null != actionBlock.pathStructure) {
			return actionBlock.pathStructure;
		}
		return actionBlock.structure;
	}

	// check to see if this target is the same as the given target, used to avoid updating
	public bool Matches(CursorTarget otherTarget) {
		// terrain game objects don't have a structure or row,
		// so they can only be compared on their ActionPos
		if (gameObject == otherTarget.gameObject && IsTerrainTarget()) {
			return actionPosition.Matches(otherTarget.actionPosition);
		}
		if (gameObject == otherTarget.gameObject && IsLogicTarget()) {
			// LogicPlanes are not specific to a target, so we compare on API pos
			return actionPosition.Matches(otherTarget.actionPosition);
		}
		return isAssigned
			&& gameObject == otherTarget.gameObject
			&& (null != gameObject || actionPosition.Matches(otherTarget.actionPosition))
			&& cursorHitGridY == otherTarget.cursorHitGridY
			&& cursorHitDir == otherTarget.cursorHitDir;
	}

	public bool Matches(BehaviorTarget otherBehaviorTarget) {
		return isAssigned && behaviorTarget == otherBehaviorTarget;
	}
	public bool Matches(GameObject otherGameObject) {
		return isAssigned && gameObject == otherGameObject;
	}
	// clear out this object
	public void Clear() {
		isAssigned = false;
		gameObject = null;
		behaviorTarget = null;
		itemSource = null;
		conveyor = null;
		agent = null;
		revealTrigger = null;
		building = null;
		structure = null;
		overlayStructure = null;
		pathStructure = null;
		itemTargetIcon = null;
		cursorHitGridY = 0;
		cursorHitDir = 0;
		hitVector = Vector3.zero;
		actionPosition = GridPos.Zero;
		hitPos = GridPos.Zero;
	}

	/// <summary>
	/// This is a cheap check against a raycast result before calling Set. It recomputes the cell
	/// the same way Set would for terrain and logic planes.
	/// </summary>
	public bool MatchesPotentialTarget(GameObject testGameObject, Vector3 hitVector, int otherHitHeight, int otherHitDir) {
		// special case for nothing found
		if (null == testGameObject && null == gameObject) {
			return true;
		}
		// here we can't check row or structure because this isn't an assigned target
		// they will need to perform those checks themselves
		// but we're doing a basic check for both the terrain block, logic plane, and structure block
		// here because they have the same reasoning (are tied to a specific block position)
		if (gameObject == testGameObject && IsTerrainTarget()) {
			GridPos targetPos = TerrainPosFromVector(hitVector);
			return targetPos.Matches(actionPosition);
		}
		if (gameObject == testGameObject && IsLogicTarget()) {
			// This must follow the same steam or logic layer choice as Set, or every frame would
			// report a change.
			if (Menu.Instance.targetOverlayState == StructureOverlayLayer.Steam) {
				GridPos steamPos = SteamPosFromVector(hitVector);
				return steamPos.Matches(actionPosition);
			}
			return LogicPosFromVector(hitVector).Matches(actionPosition);
		}
		// reveal triggers only need to match their game object since they are a specific object
		// not the whole game object like terrain or logic is
		if (gameObject == testGameObject &&null != revealTrigger) {
			return true;
		}


		if (testGameObject != gameObject) {
			return false;
		}

		if (null != behaviorTarget || null != overlayStructure) {
			return true;
		}
		// Path structures pick their action cell from the face hit, as in Set.
		if (null != pathStructure) {
			return otherHitDir == cursorHitDir;
		}
		// For block-cursor structures the face hit decides the action cell, so a change of
		// direction is a new target.
		if (null != structure && Structure.UsesBlockCursor(structure.type)) {
			return otherHitDir == cursorHitDir;
		}
		return false;
	}

	public GridPos LogicPosFromVector(Vector3 v) {
		int xPos = Mathf.RoundToInt(v.x);
		int yPos = Mathf.RoundToInt(v.z);
		return new GridPos(xPos, GridPos.logicLayer, yPos);
	}
	public GridPos SteamPosFromVector(Vector3 v) {
		int xPos = Mathf.RoundToInt(v.x);
		int yPos = Mathf.RoundToInt(v.z);
		return new GridPos(xPos, GridPos.steamLayer, yPos);
	}
	/// <summary>
	/// In Build and Select modes the height comes from the column's globalMinBlockY. When there is
	/// no column it returns GridPos.Zero. Other modes take the height from the hit. For example, y
	/// = 2.5 with blockHeight 1 gives layer 2.
	/// </summary>
	public static GridPos TerrainPosFromVector(Vector3 v) {
		int xPos = Mathf.RoundToInt(v.x);
		int yPos = Mathf.RoundToInt(v.z);
		if (CustomCursor.Instance.primaryCursorMode == CustomCursorMode.Build
		|| CustomCursor.Instance.primaryCursorMode == CustomCursorMode.Select) {
			TerrainColumn column = BlockManager.Instance.GetTerrain(xPos, yPos);
			if (column == null) {
				return GridPos.Zero;
			}
			return new GridPos(xPos, column.globalMinBlockY, yPos);
		}
		// Flooring rounds toward negative infinity, so a hit just below zero lands in layer -1.
		GridPos pos =  new GridPos(xPos, Mathf.FloorToInt(v.y / GridPos.blockHeight), yPos);
		return pos;
	}

	public void Copy(CursorTarget other) {
		if (null == other.gameObject && other.isAssigned) {
			Clear();
			isAssigned = true;
			actionPosition = other.actionPosition;
			hitPos = other.hitPos;
			hitVector = other.hitVector;
			LoadTargetsFromPosition(actionPosition);
			return;
		}
		Set(other.gameObject, other.hitVector, other.cursorHitGridY, other.cursorHitDir);
	}

	/// <summary>
	/// Sets the target from a navigation node. The hit and action cells are the same, and no
	/// GameObject is assigned.
	/// </summary>
	public void SetFromNode(NavData node) {
		Clear();
		isAssigned = true;
		actionPosition = node.position;
		hitPos = node.position;
		hitVector = node.position.WorldVector;
		LoadTargetsFromPosition(node.position);
	}
	public void Set(GameObject go, Vector3 inHitVector, int inHitGridHeight, int inHitDir) {
		// Order matters here. Components are read first, then the structure slots are reset before
		// the priority chain below picks an action position from them.
		gameObject = go;
		if (null == go) {
			Clear();
			UpdateDebugBlockData();
			return;
		}

		isAssigned = true;
		behaviorTarget = go.GetComponent<BehaviorTarget>();
		itemSource = go.GetComponent<ItemSource>();
		conveyor = go.GetComponent<ItemConveyor>();
		agent = go.GetComponent<ItemAgent>();
		building = go.GetComponent<Building>();
		itemTargetIcon = go.GetComponent<TargetItemIcon>();

		// clear any potentially lingering target's map
		// then assign them based on the provided block
		structure = null;
		overlayStructure = null;
		pathStructure = null;
		revealTrigger = null;

		Structure foundStructure = go.GetComponent<Structure>();
		if (null != foundStructure) {
			// The slots are read from the hit structure's block, so hitting any one of a block's
			// structures fills in all three of its layers.
			structure = foundStructure.block.structure;
			pathStructure = foundStructure.block.pathStructure;
			overlayStructure = foundStructure.block.overlayStructure;
		}


		cursorHitGridY = inHitGridHeight;
		cursorHitDir = inHitDir;
		hitVector = inHitVector;
		// don't swap these around, order matters
		if (IsTerrainTarget()) {
			LoadTargetsFromPosition(TerrainPosFromVector(hitVector));
		}
		else if (null == behaviorTarget) {
			revealTrigger = go.GetComponent<TerrainRevealTrigger>();
		}

		// Priority runs structure, overlay, path, item source, building, conveyor, terrain, logic
		// plane. Only the first non-null one sets the action position.
		if (null != structure) {
			bool actionUpwards = false;
			if (CustomCursor.Instance.cursorTool == CursorTool.RemoveBlock
			 || CustomCursor.Instance.cursorTool == CursorTool.RemoveBlockFilter) {
				// check for top action (e.g. removing overheads slightly easier)
				if (cursorHitDir == GridData.dirUp) {
					// Acting upwards only applies when a block exists above, so a removal never
					// targets an empty cell.
					Block upperBlock = BlockManager.Instance.GetBlock(structure.block.Position.Up);
					if (upperBlock != null) {
						actionUpwards = true;
					}
				}
			} else if (CustomCursor.Instance.primaryCursorMode == CustomCursorMode.BlockStructure) {
				// in block mode, we can always action the structure's adjacent block
				actionUpwards = true;
			} else if (cursorHitDir == GridData.dirUp && Structure.PathTypeForStructureTop(structure.type) != NavPathType.None) {
				// top action, structure type has an external path
				actionUpwards = true;
			}

			if (actionUpwards) {
				// In these cases the action goes to the adjacent cell chosen by the structure for
				// the hit direction. hitPos always stays on the structure's own block.
				actionPosition = structure.ActionPosForCursorHit(cursorHitDir);
			} else {
				actionPosition = structure.block.Position;
			}
			hitPos = structure.block.Position;
		} else if (null != overlayStructure) {
			actionPosition = overlayStructure.block.Position;
			hitPos = overlayStructure.block.Position;
		} else if (null != pathStructure) {
			// path structures like pipes and conveyors have an extended graphic
			// so we need to check if we hit them internally or externally
			if (Structure.HasExternalAnchorInGlobalDir(pathStructure.type, cursorHitDir, pathStructure.facingDir)) {
				actionPosition = pathStructure.ActionPosForCursorHit(cursorHitDir);
			} else {
				actionPosition = pathStructure.block.Position;
			}
			hitPos = pathStructure.block.Position;
		} else if (null != itemSource) {
			structure = itemSource.block.structure;
			overlayStructure = itemSource.block.overlayStructure;
			pathStructure = itemSource.block.pathStructure;
			actionPosition = itemSource.block.Position;
			hitPos = itemSource.block.Position;
		} else if (null != building){
			actionPosition = building.block.Position;
			hitPos = building.block.Position;
			// Buildings and conveyors are compared by height and direction in Matches, so these
			// are normalised to the action height and a top hit.
			cursorHitGridY = actionPosition.y;
			cursorHitDir = GridData.dirUp;
		} else if (null != conveyor) {
			NavData cNode = conveyor.occupiedNode;
			if (null != cNode) {
				actionPosition = cNode.position;
				hitPos = cNode.position;
			} else {
				actionPosition = GridPos.Zero;
				hitPos = GridPos.Zero;
			}
			cursorHitGridY = actionPosition.y;
			cursorHitDir = GridData.dirUp;
		} else if (IsTerrainTarget()) {
			GridPos tPos = TerrainPosFromVector(hitVector);
			actionPosition = tPos;
			// hitPos keeps the raw hit height, while actionPosition uses the height from
			// TerrainPosFromVector. On irregular ground fill they are made the same.
			hitPos = new GridPos(tPos.x, inHitGridHeight, tPos.z);
			GroundFillData blockFill = BlockManager.Instance.FillDataForPos(actionPosition);
			if (blockFill.IsIrregular()) {
				hitPos = actionPosition;
			}
		} else if (IsLogicTarget()) {
			GridPos lPos;
			if (Menu.Instance.targetOverlayState == StructureOverlayLayer.Steam) {
				lPos = SteamPosFromVector(hitVector);
			} else {
				lPos = LogicPosFromVector(hitVector);
			}
			actionPosition = lPos;
			hitPos = new GridPos(lPos.x, inHitGridHeight, lPos.z);
			LoadTargetsFromEtherGrid();
		} else {
			// not found, use the origin as a base as a failsafe
			actionPosition = GridPos.Zero;
			hitPos = GridPos.Zero;
			cursorHitGridY = actionPosition.y;
			cursorHitDir = GridData.dirUp;
		}

		// An item icon redirects the target to its row's displayed target and that target's
		// Building. This runs last so it overrides the position chosen above. It needs that target
		// to carry a Building.
		if (null != itemTargetIcon) {
			behaviorTarget = itemTargetIcon.parentTargetRow.displayedTarget;
			building = behaviorTarget.GetComponent<Building>();
			actionPosition = building.block.Position;
			cursorHitDir = GridData.dirUp;
			cursorHitGridY = actionPosition.y;
		}

		UpdateDebugBlockData();
	}

	private void UpdateDebugBlockData() {
		Block actionBlock  = BlockManager.Instance.GetBlock(actionPosition);
		if (actionBlock != null) {
			debugBlockData = actionBlock.data;
		} else {
			debugBlockData = null;
		}
	}
	
	/// <summary>
	/// Reads the block at the logic or steam layer cell that was computed from the hit.
	/// </summary>
	private void LoadTargetsFromEtherGrid() {
		Block block = BlockManager.Instance.GetBlock(actionPosition);
		if (block != null) {
			structure = block.structure;
			overlayStructure = block.overlayStructure;
			pathStructure = block.pathStructure;
		}
	}
	private void LoadTargetsFromLogicPosition() {
		int bRad = BlockManager.Instance.heightRadius;
		// Scans from the top of the height range downward and keeps the first block found.
		for(int y = bRad; y >= -bRad; y--){
			Block block = BlockManager.Instance.GetBlock(actionPosition.x, y, actionPosition.z);
			if (block != null) {
				structure = block.structure;
				overlayStructure = block.overlayStructure;
				pathStructure = block.pathStructure;
				return;
			}
		}
	}
	public bool CanSendLogic() {
		return null != overlayStructure && overlayStructure is LogicStructure;
	}
	public LogicStructure GetLogicStructure() {
		if (null != overlayStructure && overlayStructure is LogicStructure) {
			return (LogicStructure)overlayStructure;
		}
		if (null != structure && structure is LogicStructure) {
			return (LogicStructure)structure;
		}
		return null;
	}
	private void LoadTargetsFromPosition(GridPos pos) {
		Block block = BlockManager.Instance.GetBlock(pos);
		if (block != null) {
			structure = block.structure;
			overlayStructure = block.overlayStructure;
			pathStructure = block.pathStructure;
			itemSource = block.itemSource;
			// Any BehaviorTarget read from the GameObject is replaced with the block's item
			// source, even when that source is null.
			behaviorTarget = itemSource;
		}
	}

	public GridPos SearchOriginPos() {
		if (!isAssigned) {
			return GridPos.Zero;
		}
		// Returns zero when there is no nav data at the action position, so callers cannot tell
		// this apart from a real origin.
		NavData node = TargetNode();
		if (null != node) {
			return node.position;
		}
		// zero is better than nothing, but we aren't sure if this cheaply resolves to a block
		// if that matters
		return GridPos.Zero;
	}

	public NavData TargetNode() {
		if (!isAssigned) {
			return null;
		}
		return NavManager.Instance.GetData(actionPosition);
	}

	public override string ToString ()
	{
		if (!isAssigned) {
			return "Unassigned";
		}
		if (null != itemTargetIcon) {
			return itemTargetIcon.ToString();
		}
		if (null != behaviorTarget) {
			return behaviorTarget.ToString();
		}
		return actionPosition.ToString();
	}

	public bool IsTargetingPrimaryHighlightObject() {
		return null != behaviorTarget
			|| null != overlayStructure
			|| 	(null != structure && structure is LogicStructure);
	}

	public Structure GetTarget(StructureType type) {
		if (Structure.IsOverlay(type)) {
			if (null != overlayStructure && overlayStructure.type == type) {
				return overlayStructure;
			}
		} else if (Structure.IsPath(type)) {
			if (null != pathStructure && pathStructure.type == type) {
				return pathStructure;
			}
		} else if (null != structure && structure.type == type) {
			return structure;
		}
		return null;
	}
	public Structure StructureWithCategory(StructureCategory category) {
		switch(category) {
		case StructureCategory.Overlay:
			return overlayStructure;
		case StructureCategory.Path:
			return pathStructure;
		default:
			return structure;
		}
	}
}
