/*
 * Moves an agent along a list of navigation nodes while it carries a small inventory, and saves
 * and restores that movement state. UpdateMove first retries a blocked advance, then asks for a
 * path when one is pending, then adds to progressToNextNodePosition between lastPathNode and
 * nextPathNode and places the transform to match. Occupancy is registered with NavManager through
 * SetOccupiedNode and ClearOccupiedNode. Terrain costs come from SpeedFactorForNode,
 * GuessPenaltyForNode and MovePenaltyForNode, which resolve sub nodes to their parent.
 * Pathfinding, arrival and speed are virtual hooks that are empty here, and GetData and
 * LoadFromData round-trip node, direction, progress and inventory.
 */
using UnityEngine;
using System.Collections.Generic;

using Generative;
using UI.Icon;
using UI.Cursor;

using LorveRen;
using UI;
using World;

public class ItemConveyor : BehaviorTarget {

	/// <summary>
	/// Selects the slot amount in LoadItemSlots and the speed and penalty tables, and is saved as
	/// agentType.
	/// </summary>
	public ItemType type;
	protected Rigidbody rb;

	/// <summary>
	/// Switches from lastPathNode to nextPathNode only at half progress in UpdateMoveProgress, and
	/// each change triggers RecalcMoveSpeedForTerrain.
	/// </summary>
	public NavData terrainNode;
	/// <summary>
	/// The node registered with NavManager as holding this agent; AdvanceOccupiedBlock moves it to
	/// the next path node at the start of a segment, ahead of terrainNode.
	/// </summary>
	public NavData occupiedNode;
	/// <summary>
	/// -1 means no direction: rotation becomes identity and PositionForCurrentProgress keeps the
	/// height at the last node's centre.
	/// </summary>
	public int moveDir;
	public float currentMoveSpeed;
	public int pathIndex;
	public List<NavData> pathNodes;
	public List<NavData> encounteredObstructions;
	public PathfindState pathState;
	public MoveState moveState;

	public GameObject obstructionIndicator;

	public NavData lastPathNode;
	public NavData nextPathNode;
	/// <summary>
	/// Fraction of the way from lastPathNode to nextPathNode; UpdateMove carries any amount beyond
	/// 1 into the next segment.
	/// </summary>
	public float progressToNextNodePosition;

	public bool useSubPaths;

	public PropertyItem<ItemType> itemFilter;

	public AgentDebug agentDebug;

	public float recalcCooldown;

	protected override void Awake() {
		base.Awake();
		// Slots are only created when an inventory component is present.
		if(null != inventory) {
			LoadItemSlots();
		}
	}

	protected void LoadDebug() {
		GameObject newObj = Instantiate(PrefabManager.Instance.agentDebug);
		newObj.transform.SetParent(transform);
		newObj.transform.localPosition = new Vector3(0f, 1f, 0f);
		newObj.GetComponent<AgentDebug>().Load(this);
	}

	/// <summary>
	/// Makes one CreateAgentSlot call with a per-type amount, for example 4 for a Wagon; types that
	/// are not listed get no slot.
	/// </summary>
	public void LoadItemSlots() {
		switch (type) {
			case ItemType.Worker:
				inventory.CreateAgentSlot(ItemType.None, 1);
				break;
			case ItemType.Harvester:
				inventory.CreateAgentSlot(ItemType.None, 10);
				break;
			case ItemType.Wagon:
				inventory.CreateAgentSlot(ItemType.None, 4);
				break;
			case ItemType.RailCart:
				inventory.CreateAgentSlot(ItemType.None, 20);
				break;
			case ItemType.PhysicalItemMover:
			case ItemType.ManaPipeItem:
				inventory.CreateAgentSlot(ItemType.None, 1);
				break;
		}
	}

	public override void OnInventoryChanged() {
		base.OnInventoryChanged();
		ConfigureVisibleItems();
		// Each InventorySensor on the occupied node re-evaluates this inventory; sensors of other
		// types are skipped.
		if(null != occupiedNode && null != occupiedNode.sensors) {
			for(int i=0; i<occupiedNode.sensors.Count; i++) {
				if(occupiedNode.sensors[i].type == StructureType.InventorySensor) {
					((InventorySensor) occupiedNode.sensors[i]).EvalInventory(inventory);
				}
			}
		}
	}

	protected virtual void ConfigureVisibleItems() {

	}

	protected void LoadObstrutionHelper() {
		bool showInvalidCubes = false;
		if(showInvalidCubes) {
			obstructionIndicator = Instantiate(PrefabManager.Instance.agentObstructionOutline);
			obstructionIndicator.transform.position = transform.position;
		}
	}

	public override List<ItemType> ItemsPotentiallyAvailableForPickup() {
		return inventory.UniqueOwnedItems();
	}

    /// <summary>
    /// Occupancy is set before terrain, and SetTerrainNode recalculates speed only if the node
    /// actually differs.
    /// </summary>
    public void SetTerrainAndOccupied(NavData node) {
    	SetOccupiedNode(node);
    	SetTerrainNode(node);
    }

	/// <summary>
	/// Unregisters the node before nulling the field, because SetOccupied needs the node reference.
	/// </summary>
	public virtual void ClearOccupiedNode() {
		NavManager.Instance.SetOccupied(occupiedNode, null);
		occupiedNode = null;
		UpdateObstuctionHelper();
	}

	/// <summary>
	/// Does not release the previous node, so AdvanceOccupiedBlock and RepositionToNode clear it
	/// first.
	/// </summary>
	public virtual void SetOccupiedNode(NavData node) {
		occupiedNode = node;
		NavManager.Instance.SetOccupied(occupiedNode, this);
		UpdateObstuctionHelper();
	}

    /// <summary>
    /// Because speed is recalculated only on a change, the per-update call from UpdateMoveProgress
    /// costs nothing while the node stays the same.
    /// </summary>
    protected virtual void SetTerrainNode(NavData node) {
    	if(node != terrainNode) {
			terrainNode = node;
			RecalcMoveSpeedForTerrain();
    	}
    }

    protected virtual void RecalcMoveSpeedForTerrain() {
    }

    /// <summary>
    /// Returns a per-type speed factor, following sub nodes up to their parent. With isDiagonal
    /// false, a Worker gets 8 on Road and 10 off paths, and Difficult terrain gives 30 whatever the
    /// path type, because it is checked first. A null node logs an error and gives 10.
    /// </summary>
    public float SpeedFactorForNode(NavData node, int moveDir) {

    	if(null == node) {
    		Debug.LogError("Null node");
    		return 10f;
    	}

    	if(node.isSubNode) {
    		return SpeedFactorForNode(node.parentNode, moveDir);
    	}

    	bool isDiagonal = false; 
    	if(type == ItemType.Worker) {
    		if(node.navModifier == NavModifier.Difficult) {
    			return 30f;
    		} else if(node.navPathType == NavPathType.FootPath) {
				return 6f; 
    		} else if(node.navPathType == NavPathType.Road) {
				return isDiagonal ? 12 : 8; 
			} else {
    			return isDiagonal ? 25 : 10;
    		}
		} else if(type == ItemType.Wagon || type == ItemType.Harvester) {
			if(node.navPathType == NavPathType.Road) {
				return isDiagonal ? 20 : 10; 
			} else if(node.navPathType == NavPathType.FootPath) {
				return 16f; 
    		} else {
    			return isDiagonal ? 80 : 20;
			}
    	} else if(type == ItemType.RailCart) {
			if(node.navPathType == NavPathType.Rail) {
				return isDiagonal ? 30 : 10; 
			} else {
    			return isDiagonal ? 100 : 50;
			}
    	} 
    	return 10f;
    }

    /// <summary>
    /// Sorts a node into the preferred or the non-preferred cost bucket for the agent type. A
    /// RailCart, and any type not handled, always gets the non-preferred cost, even on rail.
    /// </summary>
    public int GuessPenaltyForNode(NavData node) {
		if(node.isSubNode) {
    		return GuessPenaltyForNode(node.parentNode);
    	}
    	if(type == ItemType.Worker) {
    		if(node.navPathType == NavPathType.FootPath || node.navPathType == NavPathType.Road) {
    			return NavManager.preferredTerrainCost;
    		} else {
    			return NavManager.nonPreferredTerrainCost;
    		}
    	} else if(type == ItemType.Wagon || type == ItemType.Harvester) {
			if(node.navPathType == NavPathType.Road) {
				return NavManager.preferredTerrainCost;
			} else {
    			return NavManager.nonPreferredTerrainCost;
			}
    	} else if(type == ItemType.RailCart) {
			return NavManager.nonPreferredTerrainCost;
    	} 
    	return NavManager.nonPreferredTerrainCost;
    }

	/// <summary>
	/// Integer step penalty, resolved through sub nodes as in SpeedFactorForNode. For example, a
	/// Wagon pays 2 on Road, 8 on FootPath and 10 elsewhere, and a Worker on Difficult terrain pays
	/// 50.
	/// </summary>
	public int MovePenaltyForNode(NavData node, int moveDir) {
		if(null == node) {
    		Debug.LogError("Null node");
    		return 10;
    	}
		if(node.isSubNode) {
    		return MovePenaltyForNode(node.parentNode, moveDir);
    	}
    	bool isDiagonal = false; 
    	if(type == ItemType.Worker) {
    		if(node.navModifier == NavModifier.Difficult) {
    			return 50;
    		} else if(node.navPathType == NavPathType.FootPath || node.navPathType == NavPathType.Road) {
				return 2; 
    		} else {
    			return 10;
    		}
		} else if(type == ItemType.Wagon || type == ItemType.Harvester) {
			if(node.navPathType == NavPathType.Road) {
				return 2; 
			} else if(node.navPathType == NavPathType.FootPath) {
				return 8; 
    		} else {
    			return 10;
			}
    	} else if(type == ItemType.RailCart) {
			if(node.navPathType == NavPathType.Rail) {
				return isDiagonal ? 30 : 10; 
			} else {
    			return isDiagonal ? 100 : 50;
			}
    	} 
    	return 10;
    }

	/// <summary>
	/// Leaves the agent sitting on its occupied node with no speed; the PendingPath state makes the
	/// next UpdateMove call RecalcPathFromOccupied.
	/// </summary>
	protected void StopMovementAtEndOfPath() {
		lastPathNode = occupiedNode;
		nextPathNode = occupiedNode;
		progressToNextNodePosition = 0f;
		currentMoveSpeed = 0f;
		pathState = PathfindState.None;
		moveState = MoveState.PendingPath;
	}

	/// <summary>
	/// The node at pathIndex becomes lastPathNode and the index steps forward, clamped to the final
	/// entry. With 3 nodes and pathIndex 2, Clamp(3,0,2) keeps 2, so next equals last at the end of
	/// the path. If the target is reached, OnReachedTarget runs instead of claiming the next node.
	/// </summary>
	protected void AdvancePathToNextSegment() {
		lastPathNode = pathNodes[pathIndex];
		
		// A null entry logs the whole path and sets Error, leaving the index and occupancy
		// untouched.
		if(null == lastPathNode) {
			Debug.LogError("TRYING TO ADVANCE TO NULL NODE! " + this + " total path count: " + pathNodes.Count);
			for(int i=0; i<pathNodes.Count; i++) {
				Debug.Log("Path slot " + i + ":" + pathNodes[i]);
			}
			pathState = PathfindState.Error;
			return;
		}

		pathIndex = Mathf.Clamp(pathIndex + 1, 0, pathNodes.Count - 1);
		nextPathNode = pathNodes[pathIndex];
		if(TestReachBehaviorTarget()) {
			OnReachedTarget();
			return;
		} 
		AdvanceOccupiedBlock(nextPathNode);
	}

	protected virtual bool TestReachBehaviorTarget() {
		return false;
	}

	/// <summary>
	/// The direction is taken from the nextPathNode field rather than the parameter, and a negative
	/// result leaves moveDir unchanged. After that the current node is released and told the agent
	/// left, then the new node is registered and told it entered. The method needs occupiedNode to
	/// be non-null.
	/// </summary>
	protected virtual void AdvanceOccupiedBlock(NavData nextOccupiedNode) {

		int advanceBlockDir = nextPathNode.MovingDirFrom(lastPathNode);
		if(advanceBlockDir >= 0) {
			SetTerrainDir(advanceBlockDir);
		}

		NavManager.Instance.SetOccupied(occupiedNode, null);
		occupiedNode.OnAgentLeft(this);
		SetOccupiedNode(nextOccupiedNode);
		occupiedNode.OnAgentEntered(this);
		moveState = MoveState.Moving;

		// Obstructions gathered while blocked are dropped once the advance succeeds.
		encounteredObstructions.Clear();
	}

	public void CalcObstructionAction() {
	}

	protected virtual bool IsBehaviorTargetNode(NavData testNode) {
		return false;
	}

	/// <summary>
	/// The next UpdateMove will call RecalcPathFromOccupied.
	/// </summary>
	public void QueuePathRecalc() {
		moveState = MoveState.PendingPath;
		pathState = PathfindState.None;
	}

	protected virtual void UpdateMove() {

		//Check if we were previously blocked
		if(moveState == MoveState.TargetBlocked || moveState == MoveState.WaitingForOccupiedNodeToClear) {
			//Try to advance again!
			if(null != nextPathNode) {
				// In this class AdvanceOccupiedBlock always sets Moving; overrides can use
				// OnAdvanceBlockFailed to stay blocked.
				AdvanceOccupiedBlock(nextPathNode);
			}
		} 

		if(moveState == MoveState.PendingPath) {
			RecalcPathFromOccupied();
		}


		if(moveState == MoveState.Moving || moveState == MoveState.AvoidingObstruction) {
			UpdateMoveProgress();
	    	if(progressToNextNodePosition >= 1f) {
	    		// For example, a progress of 1.3 becomes 0.3 before the arrival hook runs.
	    		progressToNextNodePosition--; //Carry over any extra progress
	    		OnFullyArrivedAtOccupiedNode();
	    	}
			MoveToCurrentPositionAndRotation();
		}
	}

	public void MoveToCurrentPositionAndRotation() {
		MoveTo(PositionForCurrentProgress(), RotationForCurrentProgress());
	}

	protected virtual void OnFullyArrivedAtOccupiedNode() {

	}

	protected virtual void RecalcPathFromOccupied() {

	}

	/// <summary>
	/// Progress grows only while pathState is Valid, as speed times game delta. For example, a
	/// speed of 0.5 and a delta of 0.1 add 0.05, or 0.1 between two sub nodes.
	/// </summary>
	private void UpdateMoveProgress() {

		if(pathState == PathfindState.Valid) {
	    	if(currentMoveSpeed < 0f) {
	    		Debug.Log("! negative move speed on " + this);
	    	}
	    	if(occupiedNode.isSubNode && nextPathNode.isSubNode) {
	    		progressToNextNodePosition += TimeManager.deltaGameTime * currentMoveSpeed * 2; //Double movement going through subnodes because they are half length
	    	} else {
	    		progressToNextNodePosition += TimeManager.deltaGameTime * currentMoveSpeed;
	    	}
	    	// Terrain, and with it speed, flips to the next node once the agent is halfway there.
	    	SetTerrainNode(progressToNextNodePosition >= 0.5f ? nextPathNode : lastPathNode);
	    }
    }

    public virtual Quaternion RotationForCurrentProgress() {
    	if(moveDir != -1) {
    		return Quaternion.LookRotation(GridPos.VectorForBlockDir(moveDir));
    	} else {
    		return Quaternion.identity;
    	}
    }

	/// <summary>
	/// x and z come from a straight lerp between the two nodes. y follows two halves: from the last
	/// node's centre to its edge in moveDir, then from the next node's opposite edge to its centre.
	/// At 0.25 the height is halfway to the last edge; at 0.75, InverseLerp(0.5,1,0.75)=0.5 gives
	/// halfway from the next edge to the next centre.
	/// </summary>
	protected virtual Vector3 PositionForCurrentProgress() {
		Vector3 currentLerpVector = Vector3.Lerp(
    		lastPathNode.transform.position, 
    		nextPathNode.transform.position, 
    		progressToNextNodePosition);

    	//Somehow there are rounding errors in path calcs
    	//This clamps to what we expect
		if(progressToNextNodePosition == 0f || moveDir == -1) {
    		currentLerpVector = new Vector3(
    			currentLerpVector.x, 
    			lastPathNode.pathNavCenter, 
    			currentLerpVector.z);
		} else if(progressToNextNodePosition <= 0.5f) {
			float lastClampY = lastPathNode.pathNavCenter;
			float nextClampY = lastPathNode.globalNavEdges[moveDir];
    		float clampY = Mathf.Lerp(lastClampY , nextClampY, progressToNextNodePosition * 2);
    		currentLerpVector = new Vector3(
    			currentLerpVector.x, 
    			clampY,
    			currentLerpVector.z);
		} else {
			float nextClampY = nextPathNode.globalNavEdges[GridData.Inverse(moveDir)];
			float lastClampY = nextPathNode.pathNavCenter;
			float halfLerp = Mathf.InverseLerp(0.5f, 1f, progressToNextNodePosition);
    		float clampY = Mathf.Lerp(nextClampY , lastClampY, halfLerp);
    		currentLerpVector = new Vector3(
    			currentLerpVector.x, 
    			clampY,
    			currentLerpVector.z);
		}
    	
   		return currentLerpVector;
    }

    protected void MoveTo(Vector3 position, Quaternion rotation) {
    	if(null != rb) {
			transform.SetPositionAndRotation(position, rotation);
    	} else {
			transform.SetPositionAndRotation(position, rotation);
    	}
    }

	protected virtual void OnReachedTarget() {

	}

	public override Vector3 CubeHighlightSize() {
		return new Vector3(1f, 1f, 1f);
	}

	protected virtual void CheckExploration(NavData testNode) {

	}

	/// <summary>
	/// Resets progress to 0. AvoidingObstruction also clears pathState, which stops
	/// UpdateMoveProgress from adding progress until a path is valid again.
	/// </summary>
	public void OnAdvanceBlockFailed(MoveState nextState) {
		progressToNextNodePosition = 0f;
		moveState = nextState;
		if(nextState == MoveState.AvoidingObstruction) {
			pathState = PathfindState.None;
		}
	}

	/// <summary>
	/// Only three types have a prefab; any other logs an error and returns null.
	/// </summary>
	public static GameObject Prefab(ItemType type) {
		switch(type) {
			case ItemType.RailCart:
				return PrefabManager.Instance.railCart;
			case ItemType.PhysicalItemMover:
				return PrefabManager.Instance.physicalItemMover;
			case ItemType.ManaPipeItem:
				return PrefabManager.Instance.manaPipeItem;
		}
		Debug.LogError("No prefab for conveyor " + type);
		return null;
	}

	protected void UpdateObstuctionHelper() {
		if(null != obstructionIndicator) {
			if(null == occupiedNode) {
				obstructionIndicator.gameObject.SetActive(false);
			} else {
				obstructionIndicator.gameObject.SetActive(true);
				obstructionIndicator.transform.position = occupiedNode.transform.position;
			}
		}
	}

	/// <summary>
	/// OnMoveDirChanged fires only when the direction changes, but speed is recalculated on every
	/// call.
	/// </summary>
	protected void SetTerrainDir(int dir) {
		if(moveDir != dir) {
			moveDir = dir;
			OnMoveDirChanged();
		}
		RecalcMoveSpeedForTerrain();
	}

	public virtual void OnMoveDirChanged() {

	}

	/// <summary>
	/// Inventory items go to the shared pool before removal; RemoveFromGame then releases the
	/// occupied node.
	/// </summary>
	public void RemoveAndRefund() {
		GameManager.Instance.AddToShared(inventory.itemList);
		RemoveFromGame(true);
	}

	public override void RemoveFromGame(bool updateMetadata) {
		if(null != occupiedNode) {
			ClearOccupiedNode();
		} 
		base.RemoveFromGame(updateMetadata);
	}

	/// <summary>
	/// recalcCooldown is written only when it is positive. A sub node is stored as its parent's
	/// position plus subNodeIndex, so LoadFromData can find it again.
	/// </summary>
	public virtual AgentData GetData() {
		AgentData data = new AgentData();
		data.targetID = targetID;
		data.agentType = type;

		if(null == inventory) {
			Debug.LogError("NULL INVENTORY WHEN TRYING TO SAVE CONVEYOR DATA!");
		} else {
			data.inventory = inventory.itemSlotList.itemSlots;
		}
		
		TransformData transformData = new TransformData(transform);
		data.transformDataString = transformData.ToString();
		if(0f < recalcCooldown) {
			data.recalcCooldown = recalcCooldown.ToString();
		}

		if(null != occupiedNode) {
			data.occupiedNodeString = PositionData.Write(occupiedNode.position);
			if(occupiedNode.isSubNode) {
				data.subNodeString = occupiedNode.subNodeIndex.ToString();
			}
		}

		if(null != itemFilter) {
			data.AddItem("itemFilter", itemFilter.value);
		}

		data.moveState = moveState.ToString();
		data.moveDir = moveDir;

		data.SetNodeProperty("lastPathNode", lastPathNode);
		data.SetNodeProperty("nextPathNode", nextPathNode);

		data.AddFloat("prog", progressToNextNodePosition); //Store progress between paths

		return data;
	}

	/// <summary>
	/// A null moveState becomes Moving, and a name that is not defined keeps the current state. The
	/// node comes from the saved position, using the sub node index when the parent has sub nodes.
	/// Without a saved node and without an inhabited building, the block nearest the transform is
	/// used instead. If the saved position fails to parse, no node is set.
	/// </summary>
	public virtual void LoadFromData(AgentData data) {
		TransformData transformData = new TransformData(data.transformDataString);
		transform.SetPositionAndRotation(transformData.GetPosition(), transformData.GetRotation());

		inventory.InitializeFromSlots(data.inventory);
		ConfigureVisibleItems();

		moveDir = data.moveDir;

		if(null == data.moveState) {
			moveState = MoveState.Moving;
		}
		else if(System.Enum.IsDefined(typeof(MoveState), data.moveState)) {
			moveState = (MoveState) System.Enum.Parse(typeof(MoveState), data.moveState);
		}

		if(data.HasProperty("itemFilter") && null != itemFilter) {
			itemFilter.InitializeValue(data.ItemForProperty("itemFilter"));
		}
		
		if(data.occupiedNodeString != null) {
			GridPos pos;
			if(PositionData.ReadPosition(data.occupiedNodeString, out pos)) {
				NavData testBlock = NavManager.Instance.GetData(pos);
				if(data.subNodeString != null && testBlock.subNodes != null) {
					int subNodeIndex;
					if(int.TryParse(data.subNodeString, out subNodeIndex)) {
						SetTerrainAndOccupied(testBlock.subNodes[subNodeIndex]);
					} else {
						Debug.LogError("Unable to read sub node string " + data.subNodeString);
						SetTerrainAndOccupied(testBlock);
					}
				} else {
					SetTerrainAndOccupied(testBlock);
				}
			}	
		} else if(null == data.inhabitedBuildingID) {
			SetOccupiedNode(NavManager.Instance.GetData(BlockManager.ClosestBlockPos(transform.position)));
			SetTerrainNode(occupiedNode);
		}

		if(null != data.recalcCooldown) {
			// When parsing fails, TryParse writes 0 into recalcCooldown.
			float.TryParse(data.recalcCooldown, out recalcCooldown);
		}

		// Path endpoints and progress are restored last, after occupancy.
		lastPathNode = data.NodeForProperty("lastPathNode");
		nextPathNode = data.NodeForProperty("nextPathNode");
		progressToNextNodePosition = data.FloatProperty("prog");
	}
	public override GridPos TargetPos() {
		return BlockManager.ClosestBlockPos(transform.position);
	}

	public virtual void ConfigureForInventory() {

	}

	/// <summary>
	/// UpdateMove has no branch for Idle, so the agent stays put until moveState changes.
	/// </summary>
	public virtual void SetAsIdle() {
		pathNodes.Clear();
		pathIndex = 0;
		progressToNextNodePosition = 0f;
		pathState = PathfindState.None;
		moveState = MoveState.Idle;
	}

	public virtual void Rotate(bool reverse) {

	}

	public void OnItemFilterChanged() {
		foreach(ItemSlot slot in inventory.itemSlotList.itemSlots) {
			slot.designatedItemType = itemFilter.value;
		}
	}

	/// <summary>
	/// Gives back a one-element list when a filter other than None is set, and null rather than an
	/// empty list otherwise.
	/// </summary>
	public override List<ItemType> ItemsAccepted() {
		if(null != itemFilter && itemFilter.value != ItemType.None) {
			List<ItemType> acceptedList = new List<ItemType>();
			acceptedList.Add(itemFilter.value);
			return acceptedList;
		}
		return null;
	}

	/// <summary>
	/// Collapses the current segment onto the new node with zero progress and snaps the transform
	/// there; a RailCart also gets its own callback.
	/// </summary>
	public void RepositionToNode(NavData repositionNode) {
		NavManager.Instance.SetOccupied(occupiedNode, null);
		SetOccupiedNode(repositionNode);
		lastPathNode = repositionNode;
		nextPathNode = repositionNode;
		progressToNextNodePosition = 0f;
		MoveToCurrentPositionAndRotation();

		if(this is RailCart) {
			RailCart railCart = (RailCart) this;
			railCart.OnRepositionedFromCursor();
		}
	}
	
}
