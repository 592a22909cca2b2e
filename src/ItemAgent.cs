/*
 * Drives one movable agent: Update runs a state machine over moveState and pathState that selects
 * a behavior, requests a path from NavManager, moves along pathNodes and reacts when the next node
 * is occupied or unwalkable. The AssignAndRun methods clear the command list, append behaviors in
 * priority order and usually call SelectCurrentBehavior, which makes the first acceptable one
 * current. Path searches end in OnPathComplete or OnPathError, and arriving at the last path node
 * calls OnReachedTarget, which hands control to the current behavior. Inhabit hides the agent
 * inside a building until TryUninhabit respawns it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class ItemAgent : ItemConveyor
{
    protected override void Awake()
    {
        base.Awake();
        rb = GetComponent<Rigidbody>();
        pathNodes = new List<NavData>();
        encounteredObstructions = new List<NavData>();
        defaultBehaviors = new List<Behavior>();
        commandBehaviors = new List<Behavior>();
        // Runs only after every list has been allocated, so whatever the definition's
        // ConfigureAgent does with them finds them non-null.
        LoadDef(type);
    }

    public void LoadDef(ItemType type)
    {
        AgentDefinition def;
        // A type with no entry in agentDefinitions leaves the agent unconfigured, and nothing is
        // logged.
        if (Data.Instance.agentDefinitions.TryGetValue(type, out def))
        {
            def.ConfigureAgent(this);
        }
    }

    public override AgentData GetData()
    {
        AgentData ret = base.GetData();
        // The building is saved as its numeric targetID in string form; LoadFromData parses it
        // back with uint.TryParse.
        if (null != inhabitedBuilding)
        {
            ret.inhabitedBuildingID = inhabitedBuilding.targetID.ToString();
        }

        // Defaults and commands go into one list, defaults first, so the saved order is always
        // defaults then commands.
        ret.behaviors = new List<BehaviorData>();
        foreach (Behavior b in defaultBehaviors)
        {
            ret.behaviors.Add(b.GetData());
        }
        foreach (Behavior b in commandBehaviors)
        {
            ret.behaviors.Add(b.GetData());
        }
        
        return ret;
    }

    private void Start()
    {
        LoadObstrutionHelper();
    }

    public virtual void LoadDefaultBehaviors()
    {

    }

    protected override void RecalcMoveSpeedForTerrain()
    {
        // The terrain factor is scaled by 0.1 and then inverted: a factor of 10 keeps
        // baseMoveSpeed, 20 halves it and 5 doubles it.
        float speedFactor = SpeedFactorForNode(terrainNode, moveDir) * 0.1f;
        currentMoveSpeed = (1f / speedFactor) * baseMoveSpeed;
    }

    public override NavData TargetNavNode()
    {
        return occupiedNode;
    }

    public override string Title()
    {
        return type.ToString();
    }

    //These need to exist to bridge type values that are shared between building behaviors and agent behaviors in the csv
    public virtual bool HasStamina(float testAmount)
    {
        return true;
    }

    /// <summary>
    /// Flat per-node cost by agent type: Worker 0.025, Wagon 0.01, and 0 for every other type.
    /// </summary>
    public static float BaseCostPerNode(ItemType t)
    {
        switch (t)
        {
            case ItemType.Worker:
                {
                    return 0.025f;
                }
            case ItemType.Wagon:
                {
                    return 0.01f;
                }
        }
        return 0f;
    }

    public void CalcBehaviorPath()
    {
        NavSearchCondition cond = currentBehavior.PathSearchCondition();
        // While avoiding an obstruction the search skips occupied nodes, so the new route goes
        // around the agent that blocked the old one.
        if (moveState == MoveState.AvoidingObstruction)
        {
            cond.excludeOccupied = true;
        }
        // If the target is held by an idle agent and the condition treats that as blocking, no
        // search runs at all; TargetBlocked makes Update call TryAlternateTarget on a later pass.
        if (cond.isBlockedByIdleOccupied && cond.targetNode.isOccupied 
            && cond.targetNode.occupyingAgent.moveState == MoveState.Idle)
        {
            Debug.LogWarning(this + " Blocked by idle " + cond.targetNode.occupyingAgent);
            moveState = MoveState.TargetBlocked;
        } else
        {
            SeekPath(occupiedNode, cond);
        }
    }
    
    public KeyValuePair<Vector3, Vector3> CurrentBehaviorTargeting()
    {
        // Both transforms must be set, otherwise a pair of zero vectors is returned;
        // RecalculateTargetTransforms is what fills them.
        if (null != targetTransformStart && null != targetTransformEnd)
        {
            return new KeyValuePair<Vector3, Vector3>(targetTransformStart.position, targetTransformEnd.position);
        }
        return new KeyValuePair<Vector3, Vector3>(Vector3.zero, Vector3.zero);
    }

    private void UpdateHighlight()
    {
        // At most one arc is drawn, at index 0, running from the start transform through the agent
        // to the end transform; RemovePreviewLinesAbove drops any lines past the count used, and
        // all of them when nothing is highlighted.
        if (isHighlighted || isSelected || Menu.Instance.isAltMenuVisible)
        {
            int index = 0;
            if (null != targetTransformStart && null != targetTransformEnd)
            {
                PreviewLine line = GetPreviewLine(index);
                line.SetArc(targetTransformStart.position, transform.position, targetTransformEnd.position);
                index++;
            }
            RemovePreviewLinesAbove(index);
        }
        else
        {
            RemovePreviewLinesAbove(0);
        }
    }

    public bool debugPath;

    protected virtual void Update()
    {
        // Reset on every agent update, so the > 100000 check in SeekPath only counts search work
        // done since this reset.
        NavManager.Instance.safetyCount = 0;

        if (null != pathIndicator && currentBehavior != null && null != currentBehavior.targetNode)
        {
            pathIndicator.SetPosition(0, transform.position);
            pathIndicator.SetPosition(1, currentBehavior.targetNode.position.WorldVector);
        }
        
        UpdateHighlight();
        
        // The indicator and highlight above still refresh while paused; everything below is
        // game-time logic.
        if (TimeManager.isPaused)
        {
            return;
        }

        // A pending cooldown delays all state handling. Once it runs out, a RecalculatingBehavior
        // state queued by QueueBehaviorRecalc is handled; for example, QueueBehaviorRecalc(0.5f)
        // skips frames until 0.5 game seconds have passed.
        if (recalcCooldown > 0)
        {
            recalcCooldown -= TimeManager.deltaGameTime;
            return;
        }

        if (moveState == MoveState.Idle)
        {
            return;
        }

        // The checks below are separate ifs rather than else-ifs, so a single frame can select a
        // behavior and then assess, finalize and path it in turn as each step changes moveState.
        if (moveState == MoveState.RecalculatingBehavior)
        {
            SelectCurrentBehavior();
        }
        // Covers both a blocked target and a failed search from OnPathError; the obstructions
        // found so far are forgotten because the target may now change.
        if (moveState == MoveState.TargetBlocked || pathState == PathfindState.Error)
        {
            if (currentBehavior != null)
            {
                currentBehavior.TryAlternateTarget();
                encounteredObstructions.Clear();
            }
        }
        if (moveState == MoveState.PendingAssess && currentBehavior != null)
        {
            currentBehavior.AssessTarget();
        }
        if (moveState == MoveState.PendingFinalize && currentBehavior != null)
        {
            currentBehavior.FinalizeTarget();
        }
        
        if (currentBehavior != null)
        {
            if (moveState == MoveState.PendingPath 
                || moveState == MoveState.AvoidingObstruction)
            {
                // A new path is requested only when no search result is held; OnPathComplete sets
                // pathState to Valid.
                if (pathState == PathfindState.None)
                {
                    CalcBehaviorPath();
                    if (currentBehavior != null)
                    {
                        // The flag is cleared after each search it was set for.
                        currentBehavior.requireUnobstructedPath = false;
                    }
                }
            }

            UpdateMove();

            if (currentBehavior != null && moveState == MoveState.ReachedTarget)
            {
                currentBehavior.UpdateWhileAtTarget();
            }

            // An invalid behavior triggers reselection after half a second of game time rather
            // than immediately.
            if (currentBehavior != null && currentBehavior.isInvalid)
            {
                QueueBehaviorRecalc(0.5f);
            }
        }
    }

    protected override void OnFullyArrivedAtOccupiedNode()
    {
        // Arrival at the final index ends the path, while earlier indices move on to the next
        // segment. For example, with four nodes the target is reached at pathIndex 3.
        if (pathIndex == pathNodes.Count -1)
        {
            OnReachedTarget();
        }
        else
        {
            AdvancePathToNextSegment();
        }
    }

    public void QueueBehaviorRecalc(float delayTime)
    {
        moveState = MoveState.RecalculatingBehavior;
        recalcCooldown = delayTime;
    }
    
    /// <summary>
    /// Decides whether to keep waiting behind an occupant. States in which the occupant is moving
    /// or about to act mean it may clear the node soon. Idle, arrived, blocked, invalid,
    /// recalculating or itself-waiting states mean waiting would not help. Unlisted states fall
    /// through to true.
    /// </summary>
    private bool ShouldContinueWaiting(MoveState occupyingAgentState)
    {
        switch(occupyingAgentState)
        {
            case MoveState.Idle:
            case MoveState.ReachedTarget:
            case MoveState.WaitingForOccupiedNodeToClear:
            case MoveState.TargetBlocked:
            case MoveState.Invalid:
            case MoveState.RecalculatingBehavior:
                {
                    return false;
                }
            case MoveState.Moving:
            case MoveState.AvoidingObstruction:
            case MoveState.PendingAssess:
            case MoveState.PendingFinalize:
            case MoveState.PendingPath:
                {
                    return true;
                }
        }
        return true;
    }

    /// <summary>
    /// Tests the next node before the agent steps onto it. An occupied node picks the follow-up
    /// state from the occupant's moveState, and most cases record the node in
    /// encounteredObstructions before switching to AvoidingObstruction so that a new path is
    /// sought. Only a free, walkable node, or one allowed by tempIgnoreWalkability, reaches
    /// base.AdvanceOccupiedBlock.
    /// </summary>
    protected override void AdvanceOccupiedBlock(NavData testNode)
    {
        bool ignoreOccupied = false;
        // check blocked while waiting
        if (testNode.isOccupied)
        {
            // debug draw
            if (moveState == MoveState.WaitingForOccupiedNodeToClear 
                && ShouldContinueWaiting(testNode.occupyingAgent.moveState))
            {
                Vector3 from = transform.position + Vector3.up;
                Vector3 to = testNode.transform.position + Vector3.up;
                Debug.DrawLine(from, (from + (to - from) *0.5f), Color.red);
                // Returns without changing state, so the agent stays in
                // WaitingForOccupiedNodeToClear.
                return;
            }

            // An occupant on this behavior's own target makes the agent blocked rather than
            // avoiding, since routing around cannot reach that node.
            if (IsBehaviorTargetNode(testNode))
            {
                OnAdvanceBlockFailed(MoveState.TargetBlocked);
            }
            else if (testNode.occupyingAgent.moveState == MoveState.Idle
                || testNode.occupyingAgent.moveState == MoveState.RecalculatingBehavior)
            {
                encounteredObstructions.Add(testNode);
                OnAdvanceBlockFailed(MoveState.AvoidingObstruction);
            }
            else if (testNode.occupyingAgent.moveState == MoveState.Moving)
            {
                encounteredObstructions.Add(testNode);
                OnAdvanceBlockFailed(MoveState.AvoidingObstruction);
            }
            else if (testNode.occupyingAgent.moveState == MoveState.TargetBlocked)
            {
                // An occupant that is itself target-blocked leads to a reassessment of this
                // agent's target instead of a detour.
                encounteredObstructions.Add(testNode);
                OnAdvanceBlockFailed(MoveState.PendingAssess);
            }
            else if (testNode.occupyingAgent.moveState == MoveState.ReachedTarget)
            {
                // if idle obstruction occupies a node in route collect and we know the queue is not a fit..
                
                if (IsNodeBlockedByUnrelatedQueue(testNode))
                {
                    encounteredObstructions.Add(testNode);
                    OnAdvanceBlockFailed(MoveState.AvoidingObstruction);
                } else
                {
                    OnAdvanceBlockFailed(MoveState.TargetBlocked);
                }
            }
            else if (testNode.occupyingAgent.moveState == MoveState.AvoidingObstruction)
            {
                // An occupant that is already avoiding will move off, so this agent waits instead
                // of also rerouting.
                OnAdvanceBlockFailed(MoveState.WaitingForOccupiedNodeToClear);
            } else if (testNode.occupyingAgent.moveState == MoveState.WaitingForOccupiedNodeToClear)
                {
                // Two agents each waiting for the other's node would never clear; in every case of
                // this branch, this agent switches to avoidance so that one of them moves.
                if (testNode.occupyingAgent.nextPathNode == occupiedNode)
                {
                    Debug.LogWarning("Found two agents waiting for each other! Set one to avoid:" + testNode.occupyingAgent + " this: " + this);
                    ignoreOccupied = false;
                }
                encounteredObstructions.Add(testNode);
                OnAdvanceBlockFailed(MoveState.AvoidingObstruction);
            }
            else if (testNode.occupyingAgent.moveState == MoveState.Invalid)
            {
                encounteredObstructions.Add(testNode);
                OnAdvanceBlockFailed(MoveState.AvoidingObstruction);
            }
            else
            {
                // Any other occupant state, such as PendingPath, makes this agent wait.
                OnAdvanceBlockFailed(MoveState.WaitingForOccupiedNodeToClear);
            }
            if (ignoreOccupied == false)
            {
                return;
            }
        }
        // tempIgnoreWalkability lets a step chosen by TryAvoidanceNode proceed onto a node that
        // would otherwise fail this test.
        if (!testNode.IsPotentiallyWalkable(this) && !tempIgnoreWalkability)
        {
            if (null != currentBehavior && currentBehavior.targetNode == testNode)
            {
                Debug.LogWarning(this + "  Encountered unwalkable at target node! set as blocked");
                OnAdvanceBlockFailed(MoveState.TargetBlocked);
            } else
            {
                Debug.LogWarning(this + " encountered unwalkable in path");
                encounteredObstructions.Add(testNode);
                OnAdvanceBlockFailed(MoveState.AvoidingObstruction);
            }
            return;
        }

        CheckExploration(testNode);
        // The override lasts for one step only: it is cleared as soon as a node has been accepted.
        tempIgnoreWalkability = false;
        base.AdvanceOccupiedBlock(testNode);
    }

    /// <summary>
    /// True when the occupant is an item agent whose current behavior aims at a different node, so
    /// it is not queued for the same target and should be routed around. A shared target, or an
    /// occupant with no behavior, means this agent is waiting in line.
    /// </summary>
    private bool IsNodeBlockedByUnrelatedQueue(NavData testNode)
    {
        if (Item.IsItemAgent(testNode.occupyingAgent.type))
        {
            ItemAgent otherAgent = testNode.occupyingAgent as ItemAgent;
            if (null != otherAgent.currentBehavior && otherAgent.currentBehavior.targetNode != currentBehavior.targetNode)
            {
                return true;
            }
        }
        return false;
    }

    protected override bool IsBehaviorTargetNode(NavData testNode)
    {
        return testNode == currentBehavior.targetNode;
    }

    private void UpdateSight()
    {
        Vector3 target = pathNodes[pathIndex].position.WorldVector;
        Vector3 direction = new Vector3(target.x, transform.position.y, target.z);
        rb.transform.LookAt(direction);
    }

    protected override bool TestReachBehaviorTarget()
    {
        if (null == currentBehavior)
        {
            return false;
        }
        // Returns true only when the next path node meets the search condition and the behavior
        // counts adjacent arrival as reaching the target.
        NavSearchCondition cond = currentBehavior.PathSearchCondition();
        bool meetsCond = cond.MeetsRequirement(nextPathNode);
        if (meetsCond && currentBehavior.isTargetReachedWhenAdjacent)
        {
            return true;
        }

        if (null != cond.targetNode.parentBlock && null != cond.targetNode.parentBlock.building)
        {
            Building destination = cond.targetNode.parentBlock.building;
            if (null != nextPathNode.parentBlock)
            {
                
            }
        }
        return false;
    }
    protected override void CheckExploration(NavData testNode)
    {

    }

    /// <summary>
    /// Finds a route from the occupied node to the condition's target and hands the result to
    /// OnPathComplete. It reports an error instead for a null start, an empty result or an exceeded
    /// safety count.
    /// </summary>
    public void SeekPath(NavData occupiedStartNode, NavSearchCondition condition)
    {
        if (null == occupiedStartNode)
        {
            OnPathError(PathErrorType.NullStartNode, condition);
            return;
        }
        // The agent is already on the target. If it is mid-step, or its next node differs from its
        // last, a two-node path [last, next] at index 1 lets it finish that step before arriving;
        // otherwise it has arrived now.
        if (occupiedStartNode == condition.targetNode)
        {
            pathState = PathfindState.Valid;
            if ((progressToNextNodePosition > 0f && null != lastPathNode) 
                || (null != nextPathNode && lastPathNode != nextPathNode))
            {
                pathNodes.Clear();
                pathNodes.Add(lastPathNode);
                pathNodes.Add(nextPathNode);
                pathIndex = 1;
                moveState = MoveState.Moving;
                
            } else
            {
                OnReachedTarget();
            }
            return;
        }

        List<NavData> results = NavManager.Instance.NavPathWithCondition(occupiedStartNode, condition, this);
        if (null == results || results.Count == 0)
        {
            OnPathError(PathErrorType.ZeroPathLength, condition);
        }
        else if (NavManager.Instance.safetyCount > 100000)
        {
            OnPathError(PathErrorType.SafetyCountExceeded, condition);
        }
        else
        {
            OnPathComplete(results);
        }
    }

    protected override void OnReachedTarget()
    {
        // moveState is set to ReachedTarget before the behavior's OnReachedTarget runs, so the
        // behavior sees the arrived state.
        StopMovementAtEndOfPath();
        encounteredObstructions.Clear();
        moveState = MoveState.ReachedTarget;
        
        currentBehavior.OnReachedTarget();
    }

    protected virtual bool TryOverrideBehavior()
    {
        return false;
    }

    /// <summary>
    /// Picks the current behavior: default behaviors first when the static useDefaultBehaviors is
    /// set, then command behaviors in list order, so earlier entries win. If none can be made
    /// current, the old one is released and the agent is set idle. Unless it has no commands,
    /// another attempt is then queued after one game second with an idle alert.
    /// </summary>
    public void SelectCurrentBehavior()
    {
        bool stateAllCmdCantReach = false;
        // Stays true only if every command behavior that failed TrySetCurrent reports
        // IsPermanentlyInvalid; a stamina failure leaves it unchanged.
        bool permanentlyIdle = true;

        if (useDefaultBehaviors)
        {
            foreach (Behavior def in defaultBehaviors)
            {
                if (TrySetCurrent(def))
                {
                    Debug.Log("Selected a default behavior");
                    return;
                }
            }
        }

        for (int i = 0; i < commandBehaviors.Count; i++)
        {
            Behavior testBehavior = commandBehaviors[i];
            if (useStamina && !HasStamina(testBehavior.StaminaCost()))
            {
                Debug.Log("! failed stamina check for " + testBehavior);
                stateAllCmdCantReach = true;
            }
            else if (TrySetCurrent(testBehavior))
            {
                return;
            } else
            {
                if (!testBehavior.IsPermanentlyInvalid())
                {
                    permanentlyIdle = false;
                }

            }
        }

        // Cleanup after last behavior
        if (currentBehavior != null)
        {
            currentBehavior.OnRemovedFromCurrent();
        }
        SetAsIdle();
        
        // At this point, we want to idle... 
        if (!permanentlyIdle)
        {
            bool shouldKeepTrying = true;
            if (shouldKeepTrying)
            {
                QueueBehaviorRecalc(1f);
                SetEntityAlertState(EntityAlertType.AgentIsIdle);
            } else
            {
                MoveToIdleLocation(false);
            }
        }
        else
        {
            // With no commands at all, no retry is queued; the agent is left with the no-command
            // alert set.
            if (commandBehaviors.Count > 0)
            {
                bool haveCommandsToTryAgain = true;
                if (haveCommandsToTryAgain)
                {
                    QueueBehaviorRecalc(1f);
                    SetEntityAlertState(EntityAlertType.AgentIsIdle);
                } else
                {
                    MoveToIdleLocation(true);
                }
            }
            else
            {
                SetEntityAlertState(EntityAlertType.AgentHasNoCommand);
            }
        }
    }

    private void MoveToIdleLocation(bool isPermanentIdle)
    {
        NavData idleTarget = NavManager.Instance.ClosestIdleNode(this, occupiedNode);
        
        if (null != idleTarget)
        {
                if (isPermanentIdle)
                {
                    AssignAndRunMove(idleTarget);
                }
                else if (idleTarget == occupiedNode)
                {
                    QueueBehaviorRecalc(1f);
                    SetEntityAlertState(EntityAlertType.AgentIsIdle);
                }
                else
                {
                    MoveToPosition toRoost = new MoveToPosition();
                    toRoost.AssignTarget(idleTarget);
                    toRoost.category = BehaviorCategory.Command;
                    AddCommandBehavior(toRoost);
                    QueueBehaviorRecalc(0.1f);
                }
            
        }
        else
        {
            Debug.LogError("Unable to find idle node");
        }
    }

    /// <summary>
    /// The checks run in order. Permanent or harvest-exhausted failures reject without any change.
    /// A behavior that should not be current is marked ShouldNotBeCurrent. Temporary invalidity
    /// rejects. Only after all of these is the reason reset and the target assessed.
    /// </summary>
    public bool TrySetCurrent(Behavior b)
    {
        if (b.invalidReason == InvalidBehaviorReason.PermanentFailure || b.invalidReason == InvalidBehaviorReason.RanOutOfHarvestTarget)
        {
            return false;
        }
        if (!b.ShouldBeCurrent())
        {
            b.invalidReason = InvalidBehaviorReason.ShouldNotBeCurrent;
            return false;
        }
        if (b.IsTemporarilyInvalid())
        {
            return false;
        }
        // The reason is reset before AssessTarget so a stale reason cannot survive a fresh
        // assessment; AssessTarget can set isInvalid again.
        b.invalidReason = InvalidBehaviorReason.None;
        b.AssessTarget();

        if (b.isInvalid)
        {
            return false;
        }

        // The outgoing behavior is notified only when a different one replaces it.
        if (null != currentBehavior && b != currentBehavior)
        {
            currentBehavior.OnRemovedFromCurrent();
        }

        currentBehavior = b;
        // Zeroing the cooldown lets Update act on the new behavior on its next frame.
        recalcCooldown = 0;
        SetEntityAlertState(EntityAlertType.None);
        return true;
    }
    
  
    public void AssignAndRunDrink(Block waterBlock)
    {
        // The drink target is the nav node at the water block's position; without one, nothing
        // changes and the existing commands stay.
        NavData closestWaterTarget = NavManager.Instance.GetData(waterBlock.Position);
        if (null == closestWaterTarget)
        {
            Debug.LogError("No nav data at block " + waterBlock.Position);
            return;
        }
        ClearCommandBehavior();
        MoveToWaterSource drink = new MoveToWaterSource();
        drink.itemAgent = this;
        drink.AssignTarget(closestWaterTarget);
        AddCommandBehavior(drink);
        SelectCurrentBehavior();
    }

    public void AssignAndRunMove(GridPos p)
    {
        // The GridPos is resolved to its nav node first.
        AssignAndRunMove(NavManager.Instance.GetData(p));
    }

    public void AssignAndRunMove(NavData targetNode)
    {
        ClearCommandBehavior();
        MoveToPosition move = new MoveToPosition();
        move.AssignTarget(targetNode);
        move.category = BehaviorCategory.Command;
        AddCommandBehavior(move);
        SelectCurrentBehavior();
    }

    public void AssignAndRunInhabit(CursorTarget target)
    {
        if (null == target.building)
        {
            Debug.LogError("Can't inhabit null building");
            return;
        }
        ClearCommandBehavior();
        EnterBuilding enter = new EnterBuilding();
        enter.itemAgent = this;
        enter.ConfigureEnterBuilding(target);
        Debug.Log("Assign and run " + enter.title + " to: " + target.building);
        AddCommandBehavior(enter);
        SelectCurrentBehavior();
    }

    /// <summary>
    /// Queues a discard of owned items that are outside validTypes; a null or empty filter means no
    /// discard.
    /// </summary>
    private void TestInsertDiscard(List<ItemType> validTypes)
    {
        if (null == validTypes || validTypes.Count == 0)
        {
            return;
        }
        List<ItemType> invalidItems = Item.ItemsNotInFilterList(inventory.UniqueOwnedItems(), validTypes);
        if (invalidItems.Count > 0)
        {
            Debug.Log("Item is not accepted, discard: " + Item.PrintedItemList(invalidItems));
            AddDiscard(invalidItems);
        }
    }

    /// <summary>
    /// Adds the discard through AddCommandBehavior for its setup, then moves it to the front so
    /// SelectCurrentBehavior tries it before every other command.
    /// </summary>
    public void AddDiscard(List<ItemType> itemsToDiscard)
    {
        DiscardItem discard = new DiscardItem();
        discard.validItemTypes = new List<ItemType>();
        discard.startPosition = transform.position;
        discard.validItemTypes.AddRange(itemsToDiscard);
        AddCommandBehavior(discard);
        commandBehaviors.Remove(discard);
        commandBehaviors.Insert(0, discard);

    }

    public void AssignAndRunSinglePlant(TargetData plantTarget)
    {
        ClearCommandBehavior();
        // TestInsertDiscard may place a discard first, so held items the cursor's types do not
        // cover are dropped before planting.
        TestInsertDiscard(CustomCursor.Instance.transferItemTypes);

        PlantItem plant = new PlantItem();
        plant.ConfigurePlant(CustomCursor.Instance.transferItemTypes, plantTarget.GetWorldVector());
        plant.target = plantTarget.GetCopy();

        AddCommandBehavior(plant);
        plant.isOneShot = true;
        SelectCurrentBehavior();
    }

    /// <summary>
    /// Builds a pickup, plant, harvest, dropoff cycle from one source; the order of the
    /// AddCommandBehavior calls sets their priority in SelectCurrentBehavior.
    /// </summary>
    public void AssignAndRunPlant(List<ItemType> seedTypes, TargetData pickupTarget, TargetData initialPlantTarget)
    {
        ClearCommandBehavior();
        TestInsertDiscard(CustomCursor.Instance.transferItemTypes);
        PickUpItem pickup = new PickUpItem();
        pickup.LoadFromTarget(pickupTarget, seedTypes);
        pickup.startPosition = occupiedNode.position;

        AddCommandBehavior(pickup);
        pickup.AddRequirement(new BehaviorRequirementPlantable(seedTypes));

        PlantItem plant = new PlantItem();
        plant.ConfigurePlant(seedTypes, pickupTarget.GetWorldVector());

        AddCommandBehavior(plant);
        plant.AddRequirement(new BehaviorRequirementPlantable(seedTypes));

        // Each seed maps to the item it grows; seeds that yield ItemType.None are skipped.
        List<ItemType> harvestTypes = new List<ItemType>();
        foreach (ItemType seedType in seedTypes)
        {
            ItemType harvested = Item.ItemHarvestedFromSeed(seedType);
            if (harvested != ItemType.None)
            {
                harvestTypes.Add(harvested);
            }
        }

        NavData harvestTarget;
        // Harvesting happens at the initial plant target when one is assigned, and otherwise at
        // the pickup target's node.
        if (initialPlantTarget.isAssigned)
        {
            harvestTarget = initialPlantTarget.TargetNavNode();
        } else
        {
            harvestTarget = pickupTarget.TargetNavNode();
            Debug.Log("No initial plant target, derive node: " + harvestTarget);
        }
        HarvestItem harvest = new HarvestItem();
        harvest.ConfigureHarvestFromUnspecified(harvestTypes, harvestTarget.position);
        AddCommandBehavior(harvest);

        AddDropoffBehavior(pickupTarget, null, harvestTypes);
        harvest.AssignDropoff(pickupTarget);

        // AddDropoffBehavior appended either a DropOffItem or a MoveToPosition, so the last entry
        // is cast with as, and only a DropOffItem gets the harvest node as its start.
        DropOffItem dropoff = commandBehaviors[commandBehaviors.Count - 1] as DropOffItem;
        if (null != dropoff)
        {
            dropoff.startPosition = harvestTarget.position.WorldVector;
        }

        // Without a structure at the plant target, both the pickup and the plant are one-shot.
        if (null == initialPlantTarget.structure)
        {
            Debug.Log("One off plant!");
            plant.isOneShot = true;
            pickup.isOneShot = true;
        }
        SelectCurrentBehavior();
    }

    /// <summary>
    /// The harvest also serves as the pickup that receives the dropoff assignment. The dropoff is
    /// appended before the harvest, and then every DropOffItem in the list gets the first harvest
    /// node as its start position.
    /// </summary>
    public void AssignAndRunHarvest(ItemType itemType, NavData initialHarvestNode, TargetData specifiedDropoff)
    {
        ClearCommandBehavior();
        TestInsertDiscard(CustomCursor.Instance.transferItemTypes);

        PickUpItem pickup;
        HarvestItem harvest = new HarvestItem();
        harvest.ConfigureHarvest(itemType, initialHarvestNode);
        pickup = harvest;
        AddDropoffBehavior(specifiedDropoff, null, CustomCursor.Instance.transferItemTypes);
        pickup.AssignDropoff(specifiedDropoff);
        AddCommandBehavior(harvest);
        
        foreach (Behavior b in commandBehaviors)
        {
            if (b is DropOffItem)
            {
                DropOffItem dropoffItem = (DropOffItem)b;
                dropoffItem.startPosition = initialHarvestNode.position.WorldVector;
            }
        }

        SelectCurrentBehavior();
    }

    /// <summary>
    /// Derives the preview arc endpoints from the command list. The first MoveToPosition with a
    /// target node, or the first DeliverAll, sets both ends and stops the scan. Otherwise each
    /// harvest, pickup and supply sets the start and each dropoff sets the end, so later behaviors
    /// overwrite earlier ones. For example, [PickUpItem, DropOffItem] gives a start at the pickup
    /// target and an end at the dropoff target.
    /// </summary>
    public void RecalculateTargetTransforms()
    {
        // Cleared first so an empty command list leaves no arc.
        targetTransformStart = null;
        targetTransformEnd = null;

        foreach (Behavior b in commandBehaviors)
        {

            if (b.type == BehaviorType.MoveToPosition)
            {
                MoveToPosition m = (MoveToPosition)b;
                if (null == m.targetNode)
                {
                    continue;
                }
                targetTransformStart = transform;
                targetTransformEnd = ((MoveToPosition)b).targetNode.transform;
                return;
            } else if (b.type == BehaviorType.DeliverAll) {
                targetTransformStart = transform;
                targetTransformEnd = ((DeliverAll)b).target.GetTransform();
                return;
            }
            else
            {

                if (b.type == BehaviorType.HarvestItem)
                {
                    targetTransformStart = ((HarvestItem)b).target.GetTransform();
                }

                if (b.type == BehaviorType.DropOffItem)
                {
                    targetTransformEnd = ((DropOffItem)b).target.GetTransform();
                }

                if (b.type == BehaviorType.PickUpItem)
                {
                    targetTransformStart = ((PickUpItem)b).target.GetTransform();
                }

                if (b.type == BehaviorType.SupplyItem)
                {
                    SupplyItem supply = (SupplyItem)b;
                    if (null == supply.calculatedBehavior)
                    {
                        Debug.LogError("No calc behavior on " + gameObject.name);
                    } else
                    {
                        targetTransformStart = supply.calculatedBehavior.CurrentTarget().GetTransform();
                    }
                }
            }
        }
    }


    /// <summary>
    /// The supply is appended before the dropoff, so SelectCurrentBehavior tries it first; the
    /// dropoff is given the cursor's transfer types.
    /// </summary>
    public void AssignAndRunSupply(TargetData actualStart, TargetData actualEnd)
    {
        ClearCommandBehavior();

        TestInsertDiscard(CustomCursor.Instance.transferItemTypes);

        SupplyItem supply = new SupplyItem();
        supply.ConfigureSupply(actualEnd);
        DropOffItem dropoff = new DropOffItem();
        dropoff.AssignTarget(actualEnd, null, CustomCursor.Instance.transferItemTypes);

        AddCommandBehavior(supply);
        AddCommandBehavior(dropoff);
        
        SelectCurrentBehavior();
    }

    public void AssignAndRunDeliverAll(TargetData deliveryTarget)
    {
        Debug.Log("Assign and run deliver all " + deliveryTarget);
        ClearCommandBehavior();
        DeliverAll deliverAll = new DeliverAll();
        deliverAll.AssignTarget(deliveryTarget);
        deliverAll.validItemTypes = new List<ItemType>();
        // An empty cursor selection means every item type currently held is delivered.
        if (CustomCursor.Instance.transferItemTypes.Count > 0)
        {
            deliverAll.validItemTypes.AddRange(CustomCursor.Instance.transferItemTypes);
        } else
        {
            deliverAll.validItemTypes.AddRange(inventory.UniqueOwnedItems());
        }
        AddCommandBehavior(deliverAll);
        SelectCurrentBehavior();
    }

    /// <summary>
    /// Unlike the other AssignAndRun methods, this one does not select directly: setting
    /// RecalculatingBehavior makes Update run SelectCurrentBehavior on a later frame, after any
    /// cooldown. The dropoff is added before the pickup.
    /// </summary>
    public void AssignAndRunDistribute(TargetData actualStart, TargetData actualEnd)
    {
        ClearCommandBehavior();

        // The discard filter is the cursor selection, or, when nothing is selected, the item types
        // the destination accepts.
        if (CustomCursor.Instance.transferItemTypes.Count > 0)
        {
            TestInsertDiscard(CustomCursor.Instance.transferItemTypes);
        } else
        {
            Debug.Log("Using items accepted " + Item.PrintedItemList(actualEnd.ItemsAccepted()));
            Debug.Log("   target end specified: " + actualEnd.specifiedItem);
            TestInsertDiscard(actualEnd.ItemsAccepted());
        }

        
        PickUpItem pickup = new PickUpItem();
        pickup.LoadFromTarget(actualStart, CustomCursor.Instance.transferItemTypes);
        pickup.AssignDropoff(actualEnd);
        pickup.startPosition = actualEnd.TargetNavNode().position;

        AddDropoffBehavior(actualEnd, actualStart.behaviorTarget, CustomCursor.Instance.transferItemTypes);

        AddCommandBehavior(pickup);
        moveState = MoveState.RecalculatingBehavior;
    }

    /// <summary>
    /// Without a behavior target, and unless the dropoff is a physical item path structure, the
    /// agent simply moves to the node. Otherwise a DropOffItem is created that is given
    /// excludeTarget. An unspecified dropoff whose target is a House is flagged
    /// isFlexibleHouseDropoff.
    /// </summary>
    public void AddDropoffBehavior(TargetData specifiedDropoff, BehaviorTarget excludeTarget, List<ItemType> dropoffItems)
    {
        bool isHarvestDepositTarget = false;
        if (specifiedDropoff.isAssigned && null != specifiedDropoff.structure && Structure.IsPhysicalItemPathStructure(specifiedDropoff.structure.type)) {
            isHarvestDepositTarget = true;
            TutorialManager.Instance.OnDroppedOffToStructure();
        }

        if (null == specifiedDropoff.behaviorTarget && !isHarvestDepositTarget)
        {
            MoveToPosition idleMove = new MoveToPosition();
            idleMove.itemAgent = this;
            idleMove.AssignTarget(specifiedDropoff.nodeTarget);
            idleMove.category = BehaviorCategory.Command;
            AddCommandBehavior(idleMove);
        } else
        {
           
            DropOffItem dropoff = new DropOffItem();
            dropoff.AssignTarget(specifiedDropoff, excludeTarget, dropoffItems);

            AddCommandBehavior(dropoff);
            if (!specifiedDropoff.isSpecified && null != specifiedDropoff.behaviorTarget && specifiedDropoff.behaviorTarget is House)
            {
                dropoff.isFlexibleHouseDropoff = true;
            }
        }
    }

    public void ClearCommandBehavior()
    {
        // Iterating over a copy keeps the loop valid if RemoveFromAgent alters commandBehaviors.
        List<Behavior> copy = new List<Behavior>();
        copy.AddRange(commandBehaviors);
        foreach (Behavior b in copy)
        {
            b.RemoveFromAgent();
        }
        if (commandBehaviors.Count > 0)
        {
            commandBehaviors.Clear();
        }
    }
    
    /// <summary>
    /// Every added behavior is bound to this agent and triggers a path recalculation.
    /// </summary>
    public void AddCommandBehavior(Behavior b)
    {
        b.itemAgent = this;
        QueuePathRecalc();
        commandBehaviors.Add(b);
    }

    /// <summary>
    /// Picks the first of the four nav neighbors that exists and is free, and makes a two-node path
    /// to it with walkability ignored for that step. Returns false when all four are missing or
    /// occupied.
    /// </summary>
    public bool TryAvoidanceNode()
    {
        for (int i = 0; i < 4; i++)
        {
            NavData avoidanceNode = occupiedNode.navNeighbors[i];
            if (null != avoidanceNode && !avoidanceNode.isOccupied)
            {
                Debug.Log("Found avoidance node! " + avoidanceNode);
                tempIgnoreWalkability = true;
                
                List<NavData> results = new List<NavData>();
                results.Add(occupiedNode);
               
                results.Add(avoidanceNode);
                OnPathComplete(results);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Marks the agent invalid with pathState Error and a one-second cooldown; once that cooldown
    /// expires, Update calls TryAlternateTarget on the current behavior.
    /// </summary>
    public void OnPathError(PathErrorType errorType, NavSearchCondition searchCondition)
    {
        if (searchCondition.excludeOccupied && type == ItemType.Worker && moveState == MoveState.AvoidingObstruction)
        {
            Debug.LogWarning("Worker Failed to find path excluding occupied while Avoiding Obstruction");
        }
        Debug.LogError("Path error on " + gameObject.name + " " + errorType + " " + searchCondition);
        moveState = MoveState.Invalid;
        pathState = PathfindState.Error;
        recalcCooldown = 1f;
    }

    public override void SetAsIdle()
    {
        base.SetAsIdle();
        currentBehavior = null;
        // With no current behavior, the preview transforms are recomputed from whatever commands
        // remain.
        RecalculateTargetTransforms();
    }

    public void OnPathComplete(List<NavData> resultNodes)
    {
        if (null != pathIndicator)
        {
            Destroy(pathIndicator.gameObject);
            pathIndicator = null;
        }
        pathState = PathfindState.Valid;

        if (null != pathIndicator)
        {
            pathIndicator.enabled = false;
        }
        pathNodes.Clear();
        pathNodes.AddRange(resultNodes);

        // Two or more nodes start movement. If the agent is partway to a node, its last node L is
        // prepended and pathIndex set to 1 so it finishes that step first; for example, results
        // [A, B, C] with progress 0.4 become [L, A, B, C] at index 1. Otherwise movement starts
        // from index 0 and advances to the first segment.
        if (pathNodes.Count >= 2)
        {
            moveState = MoveState.Moving;

            if (progressToNextNodePosition > 0f && null != lastPathNode)
            {
                pathIndex = 1;
                pathNodes.Insert(0, lastPathNode);
            }
            else
            {
                pathIndex = 0;
                AdvancePathToNextSegment();
            }
        }
        else if (pathNodes.Count == 1)
        {
            // A single node is treated as arrival.
            Debug.LogWarning("Hasn't accounted for 1 path vector");
            OnReachedTarget();
        }
        else
        {
            // An empty list leaves the agent Invalid, with pathState reset to None.
            Debug.LogWarning("Hasn't accounted for 0 path vectors");
            moveState = MoveState.Invalid;
            pathIndex = 0;
            pathState = PathfindState.None;
        }  
    }

    public bool IsNodeInPath(NavData testNode)
    {
        for (int i = 0; i < pathNodes.Count; i++)
        {
            NavData pathNode = pathNodes[i];
            if (testNode == pathNode)
            {
                return true;
            }
        }
        return false;
    }

    public void RemoveFromBehaviors(Structure target)
    {
        // Both overloads notify defaults and commands through a combined copy, so a behavior that
        // changes its list during OnTargetRemoved does not break the loop.
        List<Behavior> combined = new List<Behavior>();
        combined.AddRange(defaultBehaviors);
        combined.AddRange(commandBehaviors);
        foreach (Behavior b in combined)
        {
            b.OnTargetRemoved(target);
        }
    }

    public void RemoveFromBehaviors(BehaviorTarget target)
    {
        List<Behavior> combined = new List<Behavior>();
        combined.AddRange(defaultBehaviors);
        combined.AddRange(commandBehaviors);
        foreach (Behavior b in combined)
        {
            b.OnTargetRemoved(target);
        }
    }

    /// <summary>
    /// Maps Wagon, Harvester and Worker to their prefabs; any other type logs an error and returns
    /// null.
    /// </summary>
    public static GameObject Prefab(ItemType type)
    {
        switch (type)
        {
            case ItemType.Wagon:
                return PrefabManager.Instance.wagon;
            case ItemType.Harvester:
                return PrefabManager.Instance.harvester;
            case ItemType.Worker:
                return PrefabManager.Instance.person;
        }
        Debug.LogError("No prefab for agent " + type);
        return null;
    }

    public string Label()
    {
        return type.ToString();
    }

    public override string ToString()
    {
        // The name plus targetID, which is the form this class's log messages show.
        return gameObject.name + "(" + targetID + ")";
    }

    public string Status()
    {
        if (null != currentBehavior)
        {
            return currentBehavior.title;
        }
        return TextDisplay.Text("Idle");
    }

    /// <summary>
    /// Rejects a null building, an agent already inside one, a building that cannot take this type
    /// (logging its occupant manager) and a full building, then calls Inhabit.
    /// </summary>
    public bool TryInhabit(BehaviorTarget b)
    {
        if (null == b)
        {
            Debug.LogError("Trying to inhabit null building");
            return false;
        }
        if (null != inhabitedBuilding)
        {
            Debug.LogError("Can't inhabit, already inhabiting " + b.gameObject);
            return false;
        }
        if (!b.CanAcceptInhabitantType(type))
        {
            Debug.LogError("Building is not inhabitable by " + gameObject);
            if (null == b.occupantManager)
            {
                Debug.LogError("no occupant manager on " + b.gameObject.name);
            } else
            {
                b.occupantManager.PrintDebugInfo();
            }
            return false;
        }
        if (!b.HasSpaceForInhabitant(this))
        {
            return false;
        }
        Inhabit(b);
        return true;
    }

    public virtual void Inhabit(BehaviorTarget b)
    {
        if (null == b)
        {
            Debug.LogError("Inhabiting null building");
            return;
        }
        // The agent is registered, deactivated and removed from its nav node, and dropped from the
        // cursor selection so a hidden agent is not left selected.
        b.occupantManager.AddInhabitant(this);
        inhabitedBuilding = b;
        gameObject.SetActive(false);
        ClearOccupiedNode();
        if (CustomCursor.Instance.selectedAgent == this)
        {
            CustomCursor.Instance.ClearSelection();
        }
    }

    /// <summary>
    /// Not being inside a building also counts as success. The agent stays inside when the building
    /// offers no spawn node for its type.
    /// </summary>
    public bool TryUninhabit()
    {
        if (null != inhabitedBuilding)
        {
            NavData respawn = inhabitedBuilding.AvailableSpawnPos(type);
            if (null == respawn)
            {
                Debug.Log(" No place to respawn");
                return false;
            }
            Debug.Log("UNINHABIT " + inhabitedBuilding);
            inhabitedBuilding.occupantManager.RemoveInhabitant(this);
            inhabitedBuilding = null;
            gameObject.SetActive(true);
            // The agent is reactivated at the spawn node's position and takes that node as both
            // its occupied and its terrain node.
            MoveTo(respawn.transform.position, Quaternion.identity);
            SetOccupiedNode(respawn);
            SetTerrainNode(occupiedNode);
            return true;
        }
        return true;
    }

    public void AssignHome(Building b)
    {
        home = b;
    }

    /// <summary>
    /// Checks the four nav neighbors of the occupied node and, when useSubPaths is set, the four
    /// sub-node neighbors as well.
    /// </summary>
    public bool IsAdjacent(NavData testNode)
    {
        if (null == occupiedNode)
        {
            Debug.Log("null occupied or null target transfer node, can't assess transfer");
            return false;
        }
        for (int i = 0; i < 4; i++)
        {
            if (occupiedNode.navNeighbors[i] == testNode)
            {
                return true;
            }
            if (useSubPaths && occupiedNode.subNodeNeighbors[i] == testNode)
            {
                return true;
            }
        }
        return false; 
    }

    public override void LoadFromData(AgentData data)
    {
        base.LoadFromData(data);
        // Command behaviors are dropped on load; an inhabited building ID that fails to parse or
        // resolve is logged and ignored.
        ClearCommandBehavior();
        if (data.inhabitedBuildingID != null)
        {
            uint id;
            
            if (uint.TryParse(data.inhabitedBuildingID, out id))
            {
                BehaviorTarget building = TargetManager.Get(id);
                
                if (null != building)
                {
                    Inhabit(building);
                } else
                {
                    Debug.LogError("Unable to load target with id " + id);
                }
            } else
            {
                Debug.LogError("Unable to load target with id string " + data.inhabitedBuildingID);
            }
            
        }

    }

    public virtual void ExpendStamina(float rawAmount)
    {

    }

    public void ValidateLoadedBehaviors()
    {
    }

    /// <summary>
    /// The path indicator is destroyed here, and AgentManager is told only when updateMetadata is
    /// set.
    /// </summary>
    public override void RemoveFromGame(bool updateMetadata)
    {
        if (null != pathIndicator)
        {
            Destroy(pathIndicator.gameObject);
            pathIndicator = null;
        }
        if (updateMetadata)
        {
            Debug.Log("REMOVE AGENT");
            AgentManager.RemoveAgent(this);
        }
        base.RemoveFromGame(updateMetadata);
    }

    public void ReplaceTargetNode(NavData oldNode, NavData newNode)
    {
        // Only command behaviors are updated; default behaviors keep their nodes.
        foreach (Behavior b in commandBehaviors)
        {
            b.ReplaceTargetNode(oldNode, newNode);
        }
    }

    public bool CanHarvest(ItemType itemToPickup)
    {

        return Item.MatchesFilter(itemToPickup, harvestableFilter);
    }

    public Sprite IconDerivedFromBehaviors(int index)
    {
        if (null != currentBehavior)
        {
            return currentBehavior.Icon(index);
        }
        // Without a current behavior, a non-idle agent shows the icon of its first pickup.
        if (moveState != MoveState.Idle)
        {
            foreach (Behavior b in commandBehaviors)
            {
                if (b is PickUpItem)
                {
                    PickUpItem pickup = (PickUpItem)b;
                    return pickup.Icon(index);
                }
            }
        }
        return null;
    }

    public bool IsBehaviorIconFullAlpha(int index)
    {
        return null != currentBehavior && currentBehavior.IsIconFullAlpha(index);
    }

    /// <summary>
    /// baseMoveSpeed is the speed before terrain scaling in RecalcMoveSpeedForTerrain;
    /// NonSerialized keeps these fields out of Unity serialization.
    /// </summary>
    [NonSerialized]
    public float baseMoveSpeed;
    [NonSerialized]
    public bool canPlant;
    [NonSerialized]
    public ItemType harvestableFilter;
    /// <summary>
    /// Two-point line from the agent to the behavior's target node; Update refreshes it, and it is
    /// destroyed when a path completes or the agent is removed.
    /// </summary>
    public LineRenderer pathIndicator;

    [NonSerialized]
    public Building home;
    [NonSerialized]
    public BehaviorTarget inhabitedBuilding;

    /// <summary>
    /// Static, so the stamina check in SelectCurrentBehavior is on or off for all agents at once.
    /// </summary>
    public static bool useStamina;
    /// <summary>
    /// Static as well: default behaviors are tried first for every agent, or for none.
    /// </summary>
    public static bool useDefaultBehaviors;
    [NonSerialized]
    public Behavior currentBehavior;
    /// <summary>
    /// Order is priority: SelectCurrentBehavior tries entries front to back.
    /// </summary>
    public List<Behavior> commandBehaviors;
    public List<Behavior> defaultBehaviors;
    /// <summary>
    /// Set by TryAvoidanceNode and cleared after the next accepted step.
    /// </summary>
    public bool tempIgnoreWalkability;
    /// <summary>
    /// Ends of the preview arc, set by RecalculateTargetTransforms and read by UpdateHighlight and
    /// CurrentBehaviorTargeting.
    /// </summary>
    public Transform targetTransformStart;
    public Transform targetTransformEnd;

    public ItemAgent()
    {
    }
}
