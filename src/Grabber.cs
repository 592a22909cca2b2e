/*
 * Moves items from the building behind it onto the belt or chute it stands on.
 * UpdateLinkedBuilding finds the nav node opposite the facing direction, links the building
 * obstructing that node and builds the grab filter. It reruns on placement, after load, on
 * metadata changes, on filter changes and when the linked building is removed. On each unpaused,
 * active Update with a free belt or chute node, it asks that building for its next matching output
 * and spawns a moving item. Logic input switches the active state, which is saved with the filter.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grabber : LogicStructure
{
    public PropertyItem<ItemType> itemFilter;
    public PropertyItem<bool> activeState;    

    public MeshRenderer itemRenderer;
    public MeshRenderer stateMeshRenderer;

    public NavData grabTargetNode;
    public Building grabTargetBuilding;
    public ItemFilter grabFilter;

    protected override void Awake()
    {
        base.Awake();

        /// PropertyItems need to be initialized so that their callbacks can have access to
        /// the Structures objects and graphics
        itemFilter = new PropertyItem<ItemType>(OnItemFilterChanged);
        activeState = new PropertyItem<bool>(UpdateRender);

        // Saves without an "active" key keep this default, because LoadFromData only overwrites it
        // when the key is present.
        activeState.InitializeValue(true);

    }

    protected override void Update()
    {
        base.Update();
        if (TimeManager.isPaused)
        {
            return;
        }

        // Nothing can be grabbed until UpdateLinkedBuilding has found a node behind this one.
        if (null == grabTargetNode)
        {
            return;
        }

        if(null != grabTargetBuilding && activeState.value)
        {            
            var placementNode = ThisNode;

            // An occupied node blocks spawning, and only belt or chute nodes receive items.
            if(null != placementNode && !placementNode.isOccupied)
            {
                if (placementNode.navPathType == NavPathType.ConveyorBelt
                    || placementNode.navPathType == NavPathType.Chute)
                {
                    var itemType = grabTargetBuilding.GetNextOutput(grabFilter);

                    // None means the building has nothing that passes grabFilter right now.
                    if (itemType != ItemType.None)
                    {
                        PhysicalItemMover.SpawnFromTarget(
                            grabTargetBuilding, grabTargetNode, placementNode, itemType);
                    }
                }
            }
        }
    }

    public override void OnCreatedFromCursor(StructureType type)
    {
        base.OnCreatedFromCursor(type);

        UpdateRender();
        UpdateLinkedBuilding();
    }

    public override StructureData GetData()
    {
        StructureData data = base.GetData();

        data.AddItem("itemFilter", itemFilter.value);
        data.AddBool("active", activeState.value);

        return data;
    }

    public override void LoadFromData(StructureData data)
    {        
        itemFilter.InitializeValue(data.ItemForProperty("itemFilter"));
        if (data.HasProperty("active"))
        {
            activeState.InitializeValue(data.BoolProperty("active"));
        }
        base.LoadFromData(data);

        // Redraws once, after both properties have been set from the save.
        UpdateRender();
    }

    void UpdateRender()
    {
        itemRenderer.material.mainTexture = IconManager.TextureForItem(itemFilter.value);
        // The icon follows the filter and is hidden when the filter is None.
        itemRenderer.enabled = itemFilter.value != ItemType.None;

        stateMeshRenderer.sharedMaterial = !activeState.value ? 
                                          MaterialManager.Instance.logicTransparentOff :
                                          MaterialManager.Instance.logicTransparentOn;
    }

    void OnItemFilterChanged()
    {
        Debug.Log("Item filter changed");
        UpdateRender();
        /// The filter affects which chests are valid, so we need to recalculate linked chests
        /// when it changes
        UpdateLinkedBuilding();
    }

    public override void FinalizeLoadFromData()
    {
        base.FinalizeLoadFromData();
        // Relinks once loading is finished, since GetData does not save the target node or
        // building.
        UpdateLinkedBuilding();
    }

    public void UpdateLinkedBuilding()
    {
        var placementNode = ThisNode;

        if (null != placementNode)
        {
            // The source is the neighbor opposite facingDir, found through GridData.Inverse.
            grabTargetNode = placementNode.navNeighbors[GridData.Inverse(facingDir)];
            if (null != grabTargetNode)
            {
                // This may pass null when no building obstructs the node, and SetLinkedBuilding
                // accepts null.
                SetLinkedBuilding( grabTargetNode.GetObstructingBuilding() );

                // On a chute, the filter combines the user's filter with FilterRollable; on any
                // other node it is the user's filter alone.
                if (placementNode.navPathType == NavPathType.Chute)
                {
                    // Add the filter needed for priority order items
                    grabFilter = new ItemFilter(
                        new List<ItemFilter> {
                            new ItemFilter(itemFilter.value),
                            new ItemFilter(ItemType.FilterRollable) }
                    );
                }
                else
                {
                    grabFilter = new ItemFilter(itemFilter.value);
                }

                return;
            }
        }

        // Without a node or a neighbor behind, all three links are cleared, which also
        // unsubscribes from the old building.
        grabFilter = null;
        grabTargetNode = null;
        SetLinkedBuilding(null);
    }

    public void OnLinkedBuildingRemoved(BehaviorTarget removedTarget)
    {
        UpdateLinkedBuilding();
    }

    public override void CalcMetadata()
    {
        base.CalcMetadata();
        UpdateLinkedBuilding();
    }

    public void SetLinkedBuilding(Building nextBuilding)
    {
        // Relinking the same building, including null to null, returns early so the handler is
        // never subscribed twice.
        if(nextBuilding == grabTargetBuilding)
        {
            return;
        }

        if(null != grabTargetBuilding)
        {
            // The old building is unsubscribed first, so its removal no longer triggers a relink.
            grabTargetBuilding.onRemovedDelegate -= OnLinkedBuildingRemoved;
        }

        grabTargetBuilding = nextBuilding;
        if(null != grabTargetBuilding)
        {
            grabTargetBuilding.onRemovedDelegate += OnLinkedBuildingRemoved;
        }
    }

    public override void RemoveFromGame(bool updateMetadata)
    {
        // The handler is unsubscribed only when updateMetadata is true.
        if (updateMetadata && null != grabTargetBuilding)
        {
            grabTargetBuilding.onRemovedDelegate -= OnLinkedBuildingRemoved;
        }
        base.RemoveFromGame(updateMetadata);
    }

    public override void ReceiveValue(float valueToProcess) // implements LogicStructure
    {
        // Any positive input activates the grabber, and zero or negative deactivates it; 0.5
        // activates, -1 deactivates.
        activeState.ChangeValue(valueToProcess > 0);
    }
}
