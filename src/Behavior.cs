/*
 * Defines the base Behavior that agents run, plus requirements and several concrete behaviours. An
 * agent drives a behaviour through AssessTarget, then FinalizeTarget (at once, or later from the
 * PendingFinalize state), then path recalculation, then UpdateWhileAtTarget or OnReachedTarget,
 * and finally OnCompleted. Invalidate records why a behaviour cannot proceed and requeues
 * recalculation when it is current. GetData and LoadFromData save and restore state.
 * CompoundBehavior forwards most calls to a calculated sub-behaviour, and DropOffItem chooses
 * where to deliver carried items.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Behavior
{
    public BehaviorType type;
    public BehaviorCategory category;
    /// <summary>
    /// Kept out of serialization; it must be set before any method that uses the agent runs.
    /// </summary>
    [System.NonSerialized]
    public ItemAgent itemAgent;

    public InvalidBehaviorReason invalidReason;
    public string title;
    public string status;
    public bool isOneShot;
    public bool requireUnobstructedPath;

    /// <summary>
    /// Set by subclasses when they assess or finalize a target, and copied into the path search
    /// condition.
    /// </summary>
    public NavData targetNode;
    public bool isTargetReachedWhenAdjacent;

    public bool debug;

    public List<BehaviorRequirement> requirements;

    /// <summary>
    /// Starts as Unassigned, which isInvalid treats as invalid until some code sets the reason to
    /// None.
    /// </summary>
    public Behavior()
    {
        title = "Undefined Behavior";
        invalidReason = InvalidBehaviorReason.Unassigned;
    }

    public virtual Sprite Icon(int index)
    {
        return null;
    }

    public virtual bool IsIconFullAlpha(int index)
    {
        return true;
    }

    public bool isInvalid
    {
        get { return invalidReason != InvalidBehaviorReason.None; }
    }

    /// <summary>
    /// itemAgent must be set. If this is the agent's current behaviour, a recalculation is queued
    /// with a 0.1 delay.
    /// </summary>
    protected void Invalidate(InvalidBehaviorReason reason)
    {
        invalidReason = reason;
        status = reason.ToString();

        if(this == itemAgent.currentBehavior)
            itemAgent.QueueBehaviorRecalc(0.1f);
    }

    /// <summary>
    /// Creates the list on first use and links the requirement back to this behaviour so its IsMet
    /// can read it.
    /// </summary>
    public void AddRequirement(BehaviorRequirement req)
    {
        if(requirements == null)
            requirements = new List<BehaviorRequirement>();

        requirements.Add(req);
        req.parentBehavior = this;
    }

    /// <summary>
    /// When finalizeImmediately is set, the target is finalized in this call; otherwise the agent
    /// is flagged PendingFinalize.
    /// </summary>
    public virtual void AssessTarget()
    {
        if(GameManager.finalizeImmediately)
            FinalizeTarget();
        else
            itemAgent.moveState = MoveState.PendingFinalize;
    }

    public virtual void UpdateWhileAtTarget()
    {

    }

    public virtual void OnReachedTarget()
    {
    }

    public virtual Vector3 TargetWorldVector()
    {
        return Vector3.zero;
    }

    public virtual TargetData CurrentTarget()
    {
        return TargetData.Blank;
    }

    /// <summary>
    /// Logs an error and returns null when there is no target. If the target has no nav node, the
    /// behaviour is invalidated with InvalidTargetNode and null is returned. Otherwise the node is
    /// returned, with or without sub-nodes.
    /// </summary>
    protected NavData TargetNavNode()
    {
        TargetData target = CurrentTarget();
        if(TargetData.IsAssigned(target))
        {
            NavData nav = target.TargetNavNode();
            if(null == nav)
            {
                Invalidate(InvalidBehaviorReason.InvalidTargetNode);
                return null;
            }
            if(itemAgent.useSubPaths && nav.subNodes != null)
            {
                return nav;
            }
            else
                return nav;
        }
        Debug.LogError("No current target. Utilizing default target position on " + this);
        return null;
    }

    public virtual void PerformAdditionalLoadConfiguration()
    {

    }

    public virtual void OnTargetRemoved(Structure target)
    {

    }
    public virtual void OnTargetRemoved(BehaviorTarget target)
    {

    }

    public virtual void ValidateCurrentTarget()
    {

    }

    /// <summary>
    /// False without an agent or when any requirement is unmet; with no requirements it is true.
    /// </summary>
    public virtual bool ShouldBeCurrent()
    {
        if(itemAgent == null)
            return false;

        if(requirements != null)
        {
            for(int i = 0; i < requirements.Count; i++)
            {
                if(!requirements[i].IsMet())
                    return false;
            }
        }
        return true;
    }

    public virtual bool IsTemporarilyInvalid()
    {
        return false;
    }

    public virtual float StaminaCost()
    {
        return 0f;
    }

    public virtual void FinalizeTarget()
    {
        itemAgent.QueuePathRecalc();
        itemAgent.RecalculateTargetTransforms();
    }

    public virtual void OnTargetStateChanged(BehaviorTarget changedTarget)
    {
    }

    /// <summary>
    /// The behaviour is notified through OnRemovedFromCurrent before the agent's current slot is
    /// cleared. Only command behaviours are passed to BehaviorDestroy.
    /// </summary>
    public virtual void RemoveFromAgent()
    {
        itemAgent.commandBehaviors.Remove(this);
        if(this == itemAgent.currentBehavior)
        {
            itemAgent.currentBehavior.OnRemovedFromCurrent();
            itemAgent.currentBehavior = null;
        }

        if(category == BehaviorCategory.Command)
            BehaviorDestroy(this);
    }

    public virtual void OnRemovedFromCurrent()
    {
    }

    /// <summary>
    /// One-shot behaviours remove themselves, and in every case the agent is sent back to choosing
    /// a behaviour.
    /// </summary>
    public virtual void OnCompleted()
    {
        if(isOneShot)
            RemoveFromAgent();
        itemAgent.moveState = MoveState.RecalculatingBehavior;
    }

    /// <summary>
    /// excludeOccupied follows requireUnobstructedPath, which OnFoundAlternateTarget turns on.
    /// </summary>
    public virtual NavSearchCondition PathSearchCondition()
    {
        NavSearchCondition c = new NavSearchCondition();
        c.targetNode = targetNode;
        c.excludeOccupied = requireUnobstructedPath;
        return c;
    }

    public virtual bool IsAccessPointValid(AccessPoint testPoint)
    {
        return true;
    }

    /// <summary>
    /// isCurrent is written as the string "1" only for the current behaviour and is left unset
    /// otherwise.
    /// </summary>
    public virtual BehaviorData GetData()
    {
        BehaviorData d = new BehaviorData();
        d.type = type;
        d.category = category;
        if(itemAgent.currentBehavior == this)
            d.isCurrent = "1";
        return d;
    }

    /// <summary>
    /// Only the five reasons in the second group count as permanent; any reason not listed, such as
    /// Unassigned or ItemTransferFailed, returns false.
    /// </summary>
    public bool IsPermanentlyInvalid()
    {
        switch(invalidReason)
        {
            case InvalidBehaviorReason.None:
            case InvalidBehaviorReason.MissingTarget:
            case InvalidBehaviorReason.WaitForInventoryChange:
            case InvalidBehaviorReason.InventoryFullAndWontChange:
                break;
            case InvalidBehaviorReason.IncompatibleItemType:
            case InvalidBehaviorReason.ShouldNotBeCurrent:
            case InvalidBehaviorReason.PermanentInventoryError:
            case InvalidBehaviorReason.PermanentFailure:
            case InvalidBehaviorReason.RanOutOfHarvestTarget:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Command and Default behaviours are added to the matching agent list; other categories are
    /// added to neither.
    /// </summary>
    public virtual void LoadFromData(BehaviorData d, ItemAgent agent)
    {
        category = d.category;
        if(d.category == BehaviorCategory.Command)
            agent.commandBehaviors.Add(this);
        else if(d.category == BehaviorCategory.Default)
            agent.defaultBehaviors.Add(this);
    }

    public override string ToString()
    {
        if(isInvalid)
            return type + " (" + invalidReason + ")";
        return type.ToString();
    }

    public virtual void TryAlternateTarget()
    {
        OnAlternateTargetFailed();
    }

    /// <summary>
    /// After finalizing, or flagging it as pending, every later path search for this behaviour
    /// excludes occupied nodes.
    /// </summary>
    protected void OnFoundAlternateTarget()
    {
        if(GameManager.finalizeImmediately)
            FinalizeTarget();
        else
        {
            itemAgent.moveState = MoveState.PendingFinalize;
            itemAgent.pathState = PathfindState.None;
        }
        requireUnobstructedPath = true;
    }

    /// <summary>
    /// The agent goes idle if the next node can never be walked; otherwise it waits 0.2 for the
    /// occupied node to clear.
    /// </summary>
    protected void OnAlternateTargetFailed()
    {
        if(null != itemAgent.nextPathNode && !itemAgent.nextPathNode.IsPotentiallyWalkable(itemAgent))
        {
            Debug.LogWarning(itemAgent + " PERMANENTLY unable to advance to " + itemAgent.nextPathNode);
            itemAgent.SetAsIdle();
        }
        else
        {
            itemAgent.moveState = MoveState.WaitingForOccupiedNodeToClear;
            itemAgent.recalcCooldown = 0.2f;
        }
    }

    public virtual void ReplaceTargetNode(NavData oldNode, NavData newNode)
    {
    }

    public static void BehaviorDestroy(Behavior b)
    {
    }

    public virtual string DebugText()
    {
        return null;
    }
}
public class BehaviorRequirement
{
    public Behavior parentBehavior;
    public BehaviorReqType type;

    /// <summary>
    /// The base requirement is never met, so a behaviour that holds one can never become current.
    /// </summary>
    public virtual bool IsMet()
    {
        return false;
    }

    public virtual RequirementData GetData()
    {
        return new RequirementData();
    }

    public virtual void LoadFromData(RequirementData data)
    {
    }
}

public class BehaviorRequirementPlantable : BehaviorRequirement
{
    /// <summary>
    /// seedTypes is not stored; IsMet reads the seed types from the parent behaviour instead.
    /// </summary>
    public BehaviorRequirementPlantable(List<ItemType> seedTypes)
    {
        type = BehaviorReqType.PlantableTile;
    }

    public override bool IsMet()
    {
        // parentBehavior must be a MoveItem with at least one valid type, or the cast or the [0]
        // index throws; only the first type is searched for.
        List<ItemType> acceptedSeedTypes = ((MoveItem)parentBehavior).validItemTypes;
        TargetData target = BuildingManager.ClosestPlantTargetNode(parentBehavior.itemAgent, acceptedSeedTypes[0], parentBehavior.itemAgent.occupiedNode, 20, false);
        if(!target.isAssigned)
        {
            Debug.Log("!!!!! NO PLANTALBE NODE! REQ NOT MET");
            return false; //No plantable targets exist
        }

        return true;
    }
}
public class BoulderSpawner : Spawner
{
    protected override void TrySpawn()
    {
    }
}
/// <summary>
/// Wraps a sub-behaviour picked at run time; when there is none, calls are skipped and
/// CurrentTarget is blank.
/// </summary>
public class CompoundBehavior : Behavior
{
    public Behavior calculatedBehavior;

    public override BehaviorData GetData()
    {
        BehaviorData data = base.GetData();
        if(calculatedBehavior != null)
            data.subBehavior = calculatedBehavior.GetData();
        return data;
    }

    public override void LoadFromData(BehaviorData data, ItemAgent agent)
    {
        base.LoadFromData(data, agent);
        if(data.subBehavior != null)
            calculatedBehavior = data.subBehavior.NewComponentFromData(agent);
    }

    /// <summary>
    /// Finalizes the sub-behaviour first, then marks this behaviour valid and copies the
    /// sub-behaviour's target settings, so pathfinding uses the sub-behaviour's node.
    /// </summary>
    public override void FinalizeTarget()
    {
        if(calculatedBehavior != null)
            calculatedBehavior.FinalizeTarget();

        invalidReason = InvalidBehaviorReason.None;
        // Target fields are left unset if no sub-behaviour was calculated.
        targetNode = calculatedBehavior != null ? calculatedBehavior.targetNode : null;
        isTargetReachedWhenAdjacent = calculatedBehavior != null && calculatedBehavior.isTargetReachedWhenAdjacent;

        itemAgent.QueuePathRecalc();
        itemAgent.RecalculateTargetTransforms();
    }

    public override TargetData CurrentTarget()
    {
        return calculatedBehavior != null ? calculatedBehavior.CurrentTarget() : TargetData.Blank;
    }

    public override void OnTargetStateChanged(BehaviorTarget changedTarget)
    {
        if(calculatedBehavior != null)
            calculatedBehavior.OnTargetStateChanged(changedTarget);
    }

    /// <summary>
    /// An invalid sub-behaviour makes the wrapper invalid too, which can requeue the agent's
    /// recalculation.
    /// </summary>
    public override void UpdateWhileAtTarget()
    {
        if(calculatedBehavior != null)
        {
            calculatedBehavior.UpdateWhileAtTarget();
            if(calculatedBehavior.isInvalid)
                Invalidate(calculatedBehavior.invalidReason);
        }
    }

    public override void OnTargetRemoved(BehaviorTarget target)
    {
        if(calculatedBehavior != null)
            calculatedBehavior.OnTargetRemoved(target);
    }

    public override void ValidateCurrentTarget()
    {
        if(calculatedBehavior != null)
            calculatedBehavior.ValidateCurrentTarget();
    }

    /// <summary>
    /// Destroys and drops the sub-behaviour before the base removal, so a later save has no
    /// sub-behaviour to write.
    /// </summary>
    public override void RemoveFromAgent()
    {
        if(calculatedBehavior != null)
        {
            Behavior.BehaviorDestroy(calculatedBehavior);
            calculatedBehavior = null;
        }
        base.RemoveFromAgent();
    }
}
/// <summary>
/// A one-shot command that stays eligible only while the agent carries something.
/// </summary>
public class DeliverAll : MoveItem
{
    public DeliverAll()
    {
        type = BehaviorType.DeliverAll;
        category = BehaviorCategory.Command;
        isOneShot = true;
    }

    public override bool ShouldBeCurrent()
    {
        if(!base.ShouldBeCurrent())
            return false;
        return itemAgent.inventory.Count() > 0;
    }

    public void AssignTarget(TargetData deliveryTarget)
    {
        // Stores a copy of the target rather than the caller's instance.
        target = deliveryTarget.GetCopy();

        PerformAdditionalLoadConfiguration();
    }

    protected override void OnTransferTimerComplete()
    {
        TryDropOffToCalculatedTarget();
    }
}
public class DepotTrigger : MonoBehaviour
{
}
public class DiscardItem : DropOffItem
{
    public DiscardItem()
    {
        type = BehaviorType.DiscardItem;
        category = BehaviorCategory.Command;
    }

    /// <summary>
    /// Unlike the one-shot base rule, the behaviour stays until it should no longer be current, for
    /// example once nothing matching is carried.
    /// </summary>
    public override void OnCompleted()
    {
        if(!ShouldBeCurrent())
            RemoveFromAgent();
        itemAgent.moveState = MoveState.RecalculatingBehavior;
    }
}
public class DropOffItem : MoveItem
{
    /// <summary>
    /// When set, CalcTarget first tries the best nearby lodge, or a market linked to it.
    /// </summary>
    public bool isFlexibleHouseDropoff;
    public bool isPotentialAutoPathDropoff;

    /// <summary>
    /// Recorded in AssessTarget and used as the origin of the closest-target search in CalcTarget.
    /// </summary>
    public Vector3 startPosition;

    public DropOffItem()
    {
        type = BehaviorType.DropOffItem;
        category = BehaviorCategory.Command;
    }

    public override BehaviorData GetData()
    {
        BehaviorData data = base.GetData();
        data.AddProperty("startPosition", PositionData.Write(startPosition));
        data.AddBool("isFlexibleHouseDropoff", isFlexibleHouseDropoff);
        data.AddBool("isPotentialAutoPathDropoff", isPotentialAutoPathDropoff);
        return data;
    }

    public override void LoadFromData(BehaviorData data, ItemAgent agent)
    {
        base.LoadFromData(data, agent);
        startPosition = data.VectorForProperty("startPosition");
        isFlexibleHouseDropoff = data.BoolProperty("isFlexibleHouseDropoff");
        isPotentialAutoPathDropoff = data.BoolProperty("isPotentialAutoPathDropoff");
    }

    bool HasSpaceForAnyTargetItem()
    {
        for(int i = 0; i < validItemTypes.Count; i++)
        {
            if(itemAgent.inventory.HasSpaceForItem(validItemTypes[i]))
                return true;
        }
        return false;
    }

    public override bool ShouldBeCurrent()
    {
        if(!base.ShouldBeCurrent())
            return false;

        // An empty or missing type list accepts any item, so any carried item keeps the behaviour
        // eligible.
        if(validItemTypes == null || validItemTypes.Count == 0) //Takes any
            return itemAgent.inventory.totalItemCount > 0;
        return itemAgent.inventory.CountList(validItemTypes) > 0;
    }

    /// <summary>
    /// Valid while some listed type is both carried and suggested as a dropoff by this target.
    /// </summary>
    bool IsDropoffStillValid(BehaviorTarget t)
    {
        if(validItemTypes == null || validItemTypes.Count == 0)
            return true; //takes any, so valid

        for(int i = 0; i < validItemTypes.Count; i++)
        {
            ItemType type = validItemTypes[i];
            if(itemAgent.inventory.CountFilter(type) > 0
                    && t.ShouldSuggestAsDropoff(type))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Targets that were not specified are cleared if they are a House, or if they no longer accept
    /// a carried type, so the base assessment picks a new one. A chute target then needs rollable
    /// items, or the behaviour becomes invalid with IncompatibleItemType.
    /// </summary>
    public override void AssessTarget()
    {
        startPosition = itemAgent.transform.position;
        if(null != target.behaviorTarget  && !target.isSpecified && target.behaviorTarget is House)
        {
            target.Clear();
        }
        else if(null != target.behaviorTarget && !target.isSpecified 
            && !IsDropoffStillValid(target.behaviorTarget))
        {
            Debug.Log("Dropoff no longer valid, clear and recalc target " + title);
            target.Clear();
        }

        base.AssessTarget();

        if(target.structure != null && target.structure.type == StructureType.Chute
            && itemAgent.inventory.CountFilter(ItemType.FilterRollable) == 0)
        {
            Invalidate(InvalidBehaviorReason.IncompatibleItemType);
            return;
        }
    }

    /// <summary>
    /// Picks the lodge within 20 blocks with the highest demand for carried items, with ties broken
    /// by distance. With demand 3 at distance 10 and demand 3 at distance 5, the second wins. A
    /// lodge with zero demand is never chosen, because bestValue starts at 0. A linked market with
    /// room is preferred over the lodge itself.
    /// </summary>
    private TargetData BestHouseDropoff()
    {
        float bestValue = 0f;
        int minDistance = int.MaxValue;
        House p = null;
        List<Building> list = BuildingManager.Instance.buildings.GetList(BuildingType.Lodge);
        if(list != null)
        {
            for(int i = 0; i < list.Count; i++)
            {
                House h = (House)list[i];

                int distance = itemAgent.occupiedNode.position.BlockDistance(h.block.Position);
                if(distance > 20)
                    continue;
                
                float val = h.HighestDemandForItemInList(itemAgent.inventory.itemList.ItemCountList());
                if(val > bestValue)
                {
                    bestValue = val;
                    p = h;
                    minDistance = distance;
                }
                else if(val > 0f && val == bestValue && distance < minDistance)
                {
                    p = h;
                    minDistance = distance;
                }
            }
        }

        if(null != p)
        {
            if(p.linkedMarkets != null)
            {
                for(int i = 0; i < p.linkedMarkets.Count; i++)
                {
                    Market m = p.linkedMarkets[i];
                    if(m.inventory.HasSpaceForItem(itemAgent.inventory.AnyItem()))
                        return new TargetData(m);
                }
            }
            return new TargetData(p);
        }
        return TargetData.Blank;
    }

    /// <summary>
    /// A specified target is kept as it is. Otherwise the closest target accepting a carried item
    /// is searched from startPosition, leaving out excludeTarget.
    /// </summary>
    protected override TargetData CalcTarget()
    {
        if(target.isAssigned && target.isSpecified)
            return target;

        TargetData bestHouse;
        if(isFlexibleHouseDropoff)
        {
            bestHouse = BestHouseDropoff();
            if(bestHouse.isAssigned)
                return bestHouse;
        }

        ItemType deliverItem;
        if(validItemTypes == null || validItemTypes.Count == 0)
        {
            deliverItem = itemAgent.inventory.AnyItem();
        }
        else
        {
            deliverItem = itemAgent.inventory.AnyItemInList(validItemTypes);
        }

        // The search below still runs with ItemType.None after this log.
        if(deliverItem == ItemType.None)
        {
            Debug.LogError("ERROR - COULDN'T CALCULATE A VALID TARGET TYPE FOR DROPOFF");
        }

        TargetData mostEfficient = BuildingManager.ClosestTargetAccepting(deliverItem, startPosition, excludeTarget, isPotentialAutoPathDropoff);

        return mostEfficient;
    }

    public override bool IsAccessPointValid(AccessPoint testPoint)
    {
        return testPoint.Accepts();
    }

    protected override void OnTransferTimerComplete()
    {
        TryDropOffToCalculatedTarget();
    }

    /// <summary>
    /// Type errors go to the base handler. An unspecified target is cleared and reassessed. A
    /// specified building with no production is treated as full and unchanging. All other failures
    /// fall through to the base handler.
    /// </summary>
    protected override void OnTransferFailed(ItemTransferResult result)
    {
        if(result == ItemTransferResult.IncompatibleType || result == ItemTransferResult.NoItemSpecified)
        {
            base.OnTransferFailed(result);
            return;
        }
        else if(!target.isSpecified)
        {
            target.Clear();
            itemAgent.moveState = MoveState.PendingAssess;
            Invalidate(InvalidBehaviorReason.ItemTransferFailed);
            return;
        }
        else if(null != target.behaviorTarget && target.behaviorTarget is Building)
        {
            Building b = (Building)target.behaviorTarget;
            if(b.productionState == ProductionState.None)
            {
                if(!target.isSpecified)
                    target.Clear();
                itemAgent.moveState = MoveState.RecalculatingBehavior;
                Invalidate(InvalidBehaviorReason.InventoryFullAndWontChange);
                return;
            }
        }
        base.OnTransferFailed(result);
    }
}
/// <summary>
/// A one-shot command that walks the agent to a building and moves it in.
/// </summary>
public class EnterBuilding : Behavior
{
    public TargetData targetBuilding;

    public EnterBuilding()
    {
        type = BehaviorType.EnterBuilding;
        category = BehaviorCategory.Command;
        isOneShot = true;
    }

    public void ConfigureEnterBuilding(CursorTarget cursorTarget)
    {
        targetBuilding = new TargetData(cursorTarget.behaviorTarget);

        PerformAdditionalLoadConfiguration();
    }

    public override void PerformAdditionalLoadConfiguration()
    {
        if(targetBuilding.isAssigned)
            title = "Enter " + targetBuilding.behaviorTarget.Title();
        else
            title = "Enter Building";
    }

    public override BehaviorData GetData()
    {
        BehaviorData data = base.GetData();
        if(TargetData.IsAssigned(targetBuilding))
            data.targetData = targetBuilding.SerializedValue();
        return data;
    }

    public override void LoadFromData(BehaviorData data, ItemAgent agent)
    {
        base.LoadFromData(data, agent);
        targetBuilding = data.TargetDataForProperty(data.targetData);
    }

    /// <summary>
    /// Reserves an inhabitant slot when the target is assessed; OnRemovedFromCurrent releases it.
    /// </summary>
    public override void AssessTarget()
    {
        targetNode = TargetNavNode();
        if(null != targetBuilding.behaviorTarget)
            targetBuilding.behaviorTarget.ReserveInhabitantSlot(itemAgent);
    }

    /// <summary>
    /// The reservation is cancelled only while the target is still assigned, and the target is
    /// cleared in every case.
    /// </summary>
    public override void OnRemovedFromCurrent()
    {
        base.OnRemovedFromCurrent();
        if(TargetData.IsAssigned(targetBuilding) && null != targetBuilding.behaviorTarget)
            targetBuilding.behaviorTarget.CancelReservedSlot(itemAgent);
        targetBuilding.Clear();
    }

    public override TargetData CurrentTarget()
    {
        return targetBuilding;
    }

    /// <summary>
    /// Retries TryInhabit on each update at the target until it succeeds, which completes and
    /// removes this one-shot behaviour.
    /// </summary>
    public override void UpdateWhileAtTarget()
    {
        OnReachedTarget();
    }

    public override void OnReachedTarget()
    {
        if(itemAgent.TryInhabit(targetBuilding.behaviorTarget))
            OnCompleted();
    }
}

public class FarmItem : CompoundBehavior
{
    public TargetData farmTarget;
    public List<ItemType> validItemTypes;

    public FarmItem()
    {
        type = BehaviorType.FarmItem;
        category = BehaviorCategory.Command;

        title = "Farm";
    }

    public override BehaviorData GetData()
    {
        BehaviorData data = base.GetData();
        if(TargetData.IsAssigned(farmTarget))
            data.targetData = farmTarget.SerializedValue();
        return data;
    }

    public override void LoadFromData(BehaviorData data, ItemAgent agent)
    {
        base.LoadFromData(data, agent);
        farmTarget = data.TargetDataForProperty(data.targetData);
    }

    public override bool ShouldBeCurrent()
    {
        if(!base.ShouldBeCurrent())
            return false;

        return true;
    }

    /// <summary>
    /// Both arguments are copied, so later changes by the caller do not reach this behaviour.
    /// </summary>
    public void ConfigureFarm(TargetData inTarget, List<ItemType> itemList)
    {
        farmTarget = inTarget.GetCopy();
        validItemTypes = new List<ItemType>(itemList);
    }

    public override void AssessTarget()
    {
    }
}
