/*
 * Moves a conveyed item agent along path nodes one segment at a time, choosing each next node from
 * its current direction and the structures under it. RecalcPathFromOccupied rebuilds a short path
 * that starts at the occupied node and takes at most one neighbour from TryAddNextAutoNode. That
 * method tries sorter, pusher, straight, chute, side and finally backward directions through
 * TryAddNode, which feeds a building in the way through TryDepositInto instead of entering it.
 * Update holds movement behind a recalc cooldown, and UpdateSpeedFromSlope turns rails, belts and
 * slope into currentMoveSpeed, reversing a physical item that rolls back. moveDir, the path nodes
 * and NavManager occupancy are shared state that ReversePath and the path methods must keep in
 * step.
 */
using System;
using UnityEngine;

public class AutoMover : ItemConveyor
{
    [NonSerialized]
    public float coastMax = 5f;

    /// <summary>
    /// Path structure of the occupied node's parent block, or null; set by SetOccupiedNode, cleared
    /// by ClearOccupiedNode, and read by the outlet test in TryAddNode.
    /// </summary>
    public AgentPath occupiedAutoPath;

    public int pathDirection = 0;
    public bool ignoreSlope = false;

    /// <summary>
    /// Last path, slope and friction forces, zeroed at the start of every UpdateSpeedFromSlope call
    /// so they show only the current frame.
    /// </summary>
    public float debugPathForce;
    public float debugSlopeForce;
    public float debugFriction;

    /// <summary>
    /// When set, TryAddNode logs each access point of a building it runs into.
    /// </summary>
    public bool debugDestroy = false;

    protected override void Awake()
    {
        base.Awake();
        // -1 means no direction yet, so the first RecalcPathFromOccupied takes one from the path
        // structure's DefaultMoveDir.
        moveDir = -1;
    }

//Configuration and Save state

    private void Start()
    {
        LoadObstrutionHelper();
    }

    /// <summary>
    /// Starts moving at once from the occupied node instead of waiting for an arrival event.
    /// </summary>
    public void RunAutomatically()
    {
        pathState = PathfindState.Valid;
        moveState = MoveState.Moving;
        RecalcPathFromOccupied();
    }

    /// <summary>
    /// Adds direction and speed to the base save data under "dir" and "speed", the keys
    /// LoadFromData reads back.
    /// </summary>
    public override AgentData GetData()
    {
        AgentData agentData = base.GetData();
        agentData.AddInt("dir", moveDir);
        agentData.AddFloat("speed", currentMoveSpeed);
        return agentData;
    }

    public override void LoadFromData(AgentData data)
    {
        base.LoadFromData(data);

        // Only the magnitude is restored, so a saved negative speed loads as positive.
        currentMoveSpeed = Mathf.Abs(data.FloatProperty("speed"));
        moveDir = data.IntProperty("dir");
        // pathState follows the moveState left by base.LoadFromData: an arrived or idle mover has
        // no live path, and every other state is treated as having a valid one.
        if(moveState == MoveState.ReachedTarget || moveState == MoveState.Idle)
        {
            pathState = PathfindState.None;
        }
        else
        {
            pathState = PathfindState.Valid;
        }
    }

    public override void SetOccupiedNode(NavData node)
    {
        // A mover with no node cannot be placed or routed, so it is removed with a metadata update
        // and the base call is skipped.
        if(null == node)
        {
            //We somehow got a conveyor in a null position (built or loaded). Get rid of it.
            Debug.LogError("Passing in null node, removing " + this);
            RemoveFromGame(true);
            return;
        }

        // Cached before the base call so outlet checks read the structure of the block now
        // occupied; a block without one leaves it null, and TryAddNode then skips the outlet test.
        if(node.parentBlock != null && null != node.parentBlock.pathStructure && node.parentBlock.pathStructure != null)
        {
            occupiedAutoPath = node.parentBlock.pathStructure;
        }
        else
        {
            occupiedAutoPath = null;
        }
        base.SetOccupiedNode(node);
        
    }

    public override void ClearOccupiedNode()
    {
        // Cleared before the base call so no outlet test runs against the block just left.
        occupiedAutoPath = null;
        base.ClearOccupiedNode();
    }

//Movement Methods

    protected virtual void Update()
    {
        if(TimeManager.isPaused) return;

        if(moveState == MoveState.Idle) return;

        // A non-negative cooldown blocks movement until it runs out; e.g. 0.25 with 0.1 of game
        // time per frame gives 0.15, 0.05, then -0.05, and only that last frame goes on. Once
        // negative, this block is skipped until something sets the cooldown again.
        if(recalcCooldown >= 0f)
        {
            recalcCooldown -= TimeManager.deltaGameTime;
            if(recalcCooldown > 0f) return;

            // Partway along a segment, if another agent now holds the node ahead, the wait is
            // extended by another 0.25 instead of moving into it.
            if(progressToNextNodePosition > 0f)
            {
                if(nextPathNode != lastPathNode && nextPathNode.isOccupied && nextPathNode.occupyingAgent != this)
                {
                    recalcCooldown = 0.25f;
                    return;
                }
            }
        }

        UpdateMove();
        // AdvanceOccupiedBlock sets PendingPath when the next node is taken, so a blocked mover
        // gets the same at-target hook as one that has arrived.
        if(moveState == MoveState.ReachedTarget || moveState == MoveState.PendingPath)
        {
            UpdateWhileAtTarget();
        }
    }

    /// <summary>
    /// Sets currentMoveSpeed from what lies under terrainNode: a powered rail fixes it at 8 and a
    /// belt type at the belt's moveSpeed, and both return before any slope force. Otherwise, unless
    /// ignoreSlope is set, speed changes with CurrentSlope scaled by game time.
    /// </summary>
    protected void UpdateSpeedFromSlope()
    {
        debugSlopeForce = 0f;
        debugPathForce = 0f;
        debugFriction = 0f;


        if(null != terrainNode)
        {
            var overlayStructure = terrainNode.GetOverlayStructure();
            if(null != overlayStructure && overlayStructure.type == StructureType.PoweredRail)
            {
                //If the terrain node has a rail, ignore all forces and go full speed.
                PoweredRail railStructure = (PoweredRail) overlayStructure;
                var speed = 8f;
                currentMoveSpeed = speed;
                debugPathForce = currentMoveSpeed;
                return;
            }

            var pathStructure = terrainNode.GetPathStructure();
            if(null != pathStructure)
            {
                if(pathStructure.type == StructureType.ConveyorBelt
                    || pathStructure.type == StructureType.ConveyorBeltCloth
                    || pathStructure.type == StructureType.ConveyorBeltMagic)
                {
                    //If the terrain node has a conveyor, ignore slope forces and move at magic speed
                    ConveyorBelt beltStructure = (ConveyorBelt)pathStructure;

                    var speed = beltStructure.moveSpeed;

                    currentMoveSpeed = speed;
                    debugPathForce = currentMoveSpeed;
                    return;
                }
            }
        }

        if(ignoreSlope) return;

        //Slope Calculations
        var slope = CurrentSlope();
        if(slope > 0f)
        {
            debugSlopeForce = slope;

            // Uphill costs 60 units of speed per unit of slope per second; e.g. slope 0.5 over 0.1
            // s removes 3.
            var deceleration = slope * 60f * TimeManager.deltaGameTime;

            currentMoveSpeed -= (deceleration);


            // A physical item that drops below zero rolls back the way it came; any other mover is
            // held at a floor, jumping to 1 once its speed falls under 0.1.
            if(type == ItemType.PhysicalItemMover)
            {
                if(currentMoveSpeed < 0f)
                {
                    ReversePath();//This will also inverse currentMoveSpeed
                }
            }
            else
            {
                if(currentMoveSpeed < 0.1f)
                {
                    currentMoveSpeed = 1f;
                }
            }
        }
        else if(slope < 0f)
        {
            //Collection of forces determined by slope
            debugSlopeForce = slope;

            // Slope is negative here, so speed grows; e.g. slope -0.5 over 0.1 s adds 1.
            currentMoveSpeed -= (slope * 20f) * TimeManager.deltaGameTime;
        }
        else
        {
            //Coasting / Forces in neutral slope
            ApplyCoastFriction();
        }

        
    }

    /// <summary>
    /// Hook for level ground; it is empty here, so a level mover keeps its speed unless a subclass
    /// overrides it.
    /// </summary>
    protected virtual void ApplyCoastFriction()
    {

    }

    /// <summary>
    /// Turns the mover around partway along a segment. If the node behind is taken, it stops with a
    /// 0.25 cooldown instead. Otherwise the last and next nodes swap, occupancy moves from the old
    /// node to the former last node, and moveDir is inverted.
    /// </summary>
    protected void ReversePath()
    {
        if(lastPathNode.isOccupied)
        {
            //Just stop and wait instead
            currentMoveSpeed = 0f;
            recalcCooldown = 0.25f;

            return;
        }

        var temp = lastPathNode;
        lastPathNode = nextPathNode;
        nextPathNode = temp;

        NavManager.Instance.SetOccupied(occupiedNode, null);
        SetOccupiedNode(nextPathNode);

        moveDir = GridData.Inverse(moveDir);

        // The distance covered is mirrored onto the new segment; e.g. 0.3 of the way forward
        // becomes 0.7 of the way back.
        progressToNextNodePosition = 1f - progressToNextNodePosition;

        // UpdateSpeedFromSlope calls this with a negative speed, so negating it leaves a positive
        // speed in the new direction.
        currentMoveSpeed *= -1f;//Will be negative, then we invert it

        // terrainNode becomes whichever end is nearer, matching the half split that CurrentSlope
        // uses.
        if(progressToNextNodePosition >= 0.5f)
        {
            SetTerrainNode(nextPathNode);
        }
        else
        {
            SetTerrainNode(lastPathNode);
        }

        MoveToCurrentPositionAndRotation();

    }
    protected virtual void UpdateWhileAtTarget()
    {

    }

    /// <summary>
    /// Moves the whole count of one carried item into the building, but only if the building's item
    /// filter, when present, matches and its non-output slots have room for all of it. Returns true
    /// only when the transfer succeeds, after which both sides get OnInventoryChanged.
    /// </summary>
    protected virtual bool TryDepositInto(Building hitBuilding)
    {
        ItemType carriedItem = inventory.AnyItem();
        Inventory buildingInventory = hitBuilding.inventory;


        if(carriedItem == ItemType.None)
        {
            Debug.LogError("No item type assigned to conveyor: " + this);
            return false;
        }

        int itemCount = inventory.Count(carriedItem);
        if (itemCount == 0)
        {
            Debug.LogError("Conveyor has no inventory count");
            return false;
        }

        if(hitBuilding.itemFilter != null && !Item.MatchesFilter(carriedItem, hitBuilding.itemFilter.value))
        {
            return false;
        }

        if (!buildingInventory.HasSpaceForItem(carriedItem, itemCount, SlotFilter.ExcludeOutput))
        {
            return false;
        }

        var transferResult = Item.TryTransfer(carriedItem, itemCount, itemCount, inventory, buildingInventory);

        if (transferResult == ItemTransferResult.Success)
        {
            OnInventoryChanged();
            hitBuilding.OnInventoryChanged();
            return true;
        }
        return false;
    }

    /// <summary>
    /// An arrived mover plans its next step from the node it now holds.
    /// </summary>
    protected override void OnFullyArrivedAtOccupiedNode()
    {
        //Try to find a new path to leave the node
        //We already know for sure this is not occupied
        RecalcPathFromOccupied();
    }

    protected AccessPoint OccupiedAccessPoint()
    {
        return NavManager.Instance.GetAccessPoint(occupiedNode.position);
    }

    /// <summary>
    /// If the node to advance into is taken, the mover waits at the start of its segment in
    /// PendingPath instead of entering it.
    /// </summary>
    protected override void AdvanceOccupiedBlock(NavData testNode)
    {
        if(testNode.isOccupied)
        {
            moveState = MoveState.PendingPath;
            progressToNextNodePosition = 0f;
        }
        else
        {
            base.AdvanceOccupiedBlock(testNode);
        }
    }

    /// <summary>
    /// Rebuilds the path from scratch: occupiedNode first, then at most one neighbour chosen by
    /// TryAddNextAutoNode. A null occupied node, or an exception while adding it, removes the
    /// mover.
    /// </summary>
    protected override void RecalcPathFromOccupied()
    {
        pathNodes.Clear();
        pathIndex = 0;
        if(null == occupiedNode)
        {
            //We somehow got an agent with a conveyor in a null position. Get rid of it.
            Debug.LogError("Tried to RecalcPathFromOccupied on " + gameObject.name + " with conveyed " + inventory.AnyItem() + " but null occupied - removing");
            RemoveFromGame(true);
            return;
        }

        try
        {
            pathNodes.Add(occupiedNode);
        }
        catch(Exception e)
        {
            Debug.LogError("Tried to RecalcPathFromOccupied on " + gameObject.name + " with conveyed " + inventory.AnyItem() + " hit exception " + e);
            RemoveFromGame(true);
            return;
        }

        //Brand new path - get around terrain
        if(moveDir == -1)
        {
            Structure path = occupiedNode.GetPathStructure();
            if(null != path)
            {
                moveDir = path.DefaultMoveDir();
            }
        }

        // Still no direction: the mover stops at the end of its path and keeps retrying through
        // the recalc queue.
        if(moveDir == -1)
        {
            //If it has no path structure, and it's spawning on the corner of terrain in a height change, or picked up from there, it might have no set direction
            //Keep trying, though, because if there IS an adjacent path structure, the mover should pick that up.
            QueuePathRecalc();
            StopMovementAtEndOfPath();
            return;
        }

        if(TryAddNextAutoNode())
        {
            if(isBeingRemoved)
            {
                //We need this check because TryAddNextAutoNode  can remove the mover if it can't TryDepositInto for any reason
                return;
            }
            pathState = PathfindState.Valid;
            AdvancePathToNextSegment();

            // Finding a next node turns slope forces back on.
            ignoreSlope = false;
        }
        else
        {
            OnFailedToFindValidAutoNode();
        }
    }

    /// <summary>
    /// Stops a moving mover and sets a 0.25 cooldown, which Update must count down before it calls
    /// UpdateMove again.
    /// </summary>
    protected virtual void OnFailedToFindValidAutoNode()
    {
        if(moveState == MoveState.Moving)
        {
            StopMovementAtEndOfPath();
        }

        recalcCooldown = 0.25f;
    }

    /// <summary>
    /// Tries directions in a fixed order and returns on the first node TryAddNode accepts. An
    /// active sorter whose filter the load meets returns its facing result outright, while one
    /// whose filter is not met bars its facing. An active pusher whose filter matches tries its
    /// facing and bars it on failure. After that come straight ahead, a chute's derived direction,
    /// the two side turns, and backward last.
    /// </summary>
    public virtual bool TryAddNextAutoNode()
    {
        if(null == occupiedNode)
        {
            Debug.LogError("Null occupied node, remove from game");
            RemoveFromGame(true);
            // Returning true after removal sends RecalcPathFromOccupied to its isBeingRemoved
            // check instead of the failure path.
            return true;
        }

        //For sorter and pusher behavior, look in specific directions
        int disallowedDirection = -1;

        var overlayStructure = occupiedNode.GetOverlayStructure();

        if(null != overlayStructure && overlayStructure.type == StructureType.Sorter)
        {
            var sorter = (Sorter)overlayStructure;
            if(sorter.activeState.value)
            {
                var itemType = sorter.itemFilter.value;
                if(itemType != ItemType.None)
                {
                    if(inventory.MeetsAgentFilterReqirement(itemType))
                    {
                        return TryAddNode(sorter.facingDir, occupiedNode.RequiresOutletForDirectionPush());
                    }
                    disallowedDirection = sorter.facingDir;
                }
            }
        }

        if(null != overlayStructure && overlayStructure.type == StructureType.Pusher)
        {
            var pusher = (Pusher)overlayStructure;
            if(pusher.activeState.value)
            {
                var itemType = pusher.itemFilter.value;
                if(inventory.MeetsAgentFilterReqirement(itemType))
                {
                    if(TryAddNode(overlayStructure.facingDir, occupiedNode.RequiresOutletForDirectionPush()))
                    {
                        return true;
                    }
                    else
                    {
                        disallowedDirection = overlayStructure.facingDir;
                    }
                }
            }
        }

        if(moveDir != disallowedDirection)
        {
            if(TryAddNode(moveDir))
            {
                return true;
            }
        }

        // Only chutes with three or more matching neighbours use the derived direction, and never
        // when it points back toward where the mover came from.
        if(occupiedNode.numMatchingNeighbors >= 3 && occupiedNode.navPathType == NavPathType.Chute)
        {
            //Chutes must check derived move dir, or they'll pull backwards off other chutes
            Chute chute = (Chute)occupiedNode.GetPathStructure();
            if(chute.derivedMoveDir != -1 && chute.derivedMoveDir != GridData.Inverse(moveDir) && chute.derivedMoveDir != disallowedDirection)
            {
                if(TryAddNode(chute.derivedMoveDir))
                {
                    return true;
                }
            }
        }

        var rotateDir = GridData.Rotate(moveDir);
        if(rotateDir != disallowedDirection && TryAddNode(rotateDir))
        {
            return true;
        }
        var rotateDir2 = GridData.Rotate(moveDir, -1);
        if(rotateDir2 != disallowedDirection && TryAddNode(rotateDir2))
        {
            return true;
        }

        //Don't try backwards unless we're coming to a complete stop at the end of a chute. This is to allow load balancing of items across belt forks.
        if(occupiedNode.navPathType == NavPathType.Chute && currentMoveSpeed == 0f && CurrentSlope() > 0f)
        {
            var inverseMoveDir = GridData.Inverse(moveDir);
            if(inverseMoveDir != disallowedDirection && TryAddNode(inverseMoveDir))
            {
                return true;
            }
        }
        return false;
    }

    public bool TryAddNode(int dir)
    {
        return TryAddNode(dir, true);
    }

    /// <summary>
    /// Adds the neighbour in dir to pathNodes if it can be entered. With requireOutlet set, both
    /// the occupied path structure's outlet for moveDir to dir and the node's own outward
    /// navigability must allow the move. A building in the way is never added: a physical item
    /// mover deposits into it and returns the deposit result, except when the occupied node is that
    /// building's out access point.
    /// </summary>
    public bool TryAddNode(int dir, bool requireOutlet)
    {
        if(dir == -1)
        {
            return false;
        }

        if(requireOutlet)
        {
            if(null != occupiedAutoPath)
            {
                if(!occupiedAutoPath.IsLocalPathOutletForMoveDir(moveDir, dir))
                {
                    return false;
                }
            }
        }

        var testNode = occupiedNode.navNeighbors[dir];

        if(null == testNode) return false;

        if(requireOutlet)
        {
            //occupiedNode does not have an outlet in direction dir
            if(!occupiedNode.IsNavigableDirectionOut(dir))
            {
                return false;
            }
        }

        //There's something blocking that direction
        if(!testNode.IsNavigableDirectionIn(dir)) return false;

        if(testNode.isBuildingObstructed && type == ItemType.PhysicalItemMover)
        {
            var hitBuilding = testNode.parentBlock.obstructingBuilding;
            for(var i = 0; i < hitBuilding.accessPoints.Count; i++)
            {
                var accessPoint = hitBuilding.accessPoints[i];

                if(debugDestroy) Debug.Log("  access " + accessPoint);

                if(occupiedNode == accessPoint.accessNode && accessPoint.accessType == AccessType.Out)
                {
                    //Hitting the out port of another building - don't try to deposit there.
                    return false;
                }
            }

            return TryDepositInto(hitBuilding);
        }

        if(testNode.navModifier == NavModifier.GateBlocked || testNode.navModifier == NavModifier.OverheadBlocked)
        {
            return false;
        }

        if(testNode.isOccupied)
        {
            return false;
        }

        if(!IsCompatibleWithPotentialNextNode(testNode))
        {
            return false;
        }

        pathNodes.Add(testNode);

        return true;
    }

    //Just for initialization from an output
    public void InitializeFromOutput(NavData originNode)
    {
        if(null == occupiedNode)
        {
            Debug.LogError("Failed to initialize autoMove with null occupied " + transform.position);
            return;
        }
        if(null != originNode)
        {
            lastPathNode = originNode;
        }
        else
        {
            lastPathNode = occupiedNode;
        }
        nextPathNode = occupiedNode;
        SetTerrainNode(occupiedNode);
        moveDir = occupiedNode.derivedOneWayDirection;
        pathState = PathfindState.Valid;
        moveState = MoveState.Moving;

        pathNodes.Add(lastPathNode);
        pathNodes.Add(occupiedNode);
        pathIndex = 1;

        MoveTo(PositionForCurrentProgress(), RotationForCurrentProgress());
    }

    /// <summary>
    /// The default refuses every node with a warning, so a subclass must override it before
    /// TryAddNode can add anything.
    /// </summary>
    public virtual bool IsCompatibleWithPotentialNextNode(NavData node)
    {
        Debug.LogWarning("Compatiblity check not implemented");
        return false;
    }

    protected void DebugDrawPosition(float duration)
    {
        Debug.DrawLine(transform.position, transform.position + new Vector3(0f, 2f, 0f), Color.green, duration);
    }

    void DebugDrawSlope()
    {
        float slope = CurrentSlope();
        Vector3 zero = transform.position + Vector3.up;
        Vector3 onePlusSlope = transform.position + Vector3.up + GridPos.VectorForBlockDir(moveDir);
        onePlusSlope = new Vector3(onePlusSlope.x, onePlusSlope.y + slope, onePlusSlope.z);

        Debug.DrawLine(zero, onePlusSlope, Color.green, 1f);

        Debug.Log("slope " + slope);

        if(progressToNextNodePosition < 0.5f)
        {
            Debug.DrawLine(zero, terrainNode.position.Vector, Color.yellow, 1f);
        }
    }

    

    /// <summary>
    /// Slope along moveDir, or 0 when there is no direction. The first half of a segment reads
    /// terrainNode's slope going out; the second half reads the next node's slope in the inverse
    /// direction and negates it, so both halves are measured in the direction of travel.
    /// </summary>
    protected float CurrentSlope()
    {
        if(moveDir == -1) return 0f;

        if(progressToNextNodePosition < 0.5f)
        {
            return terrainNode.pathSlopes[moveDir];
        }
        else
        {
            return nextPathNode.pathSlopes[GridData.Inverse(moveDir)] * -1f;
        }
    }

//Other Methods
    public override void RemoveFromGame(bool updateMetadata)
    {
        // Only removals that update metadata unregister the conveyor from AgentManager.
        if(updateMetadata)
        {
            AgentManager.RemoveConveyor(this);
        }
        base.RemoveFromGame(updateMetadata);
    }
}
