/*
 * Mana carried through pipes as an AutoMover that holds an element item and a charge. Routing
 * keeps the current direction and otherwise tries the pipe's sortedOutlets in order, and only
 * mana-pipe nodes whose element filter matches the carried item are accepted. At a diffuser it
 * stops and prompts the linked building to begin production. At a consumer it stops, and each
 * frame at target the consumer may draw from it until its charge runs out, after which it routes
 * onward. It removes itself once its inventory empties, and its charge is saved under "charge".
 */
using System;
using UnityEngine;

[SelectionBase]
public class ManaPipeItem : AutoMover
{
    public Transform renderAnchor;
    public SpriteRenderer spriteRender;
    public ParticleSystem particles;

    /// <summary>
    /// Charge left to give, which also sets the sprite's brightness in ConfigureForInventory.
    /// </summary>
    public float chargeRemaining;
    /// <summary>
    /// Consumer this mana is parked on; set on arrival or reload and cleared by DetachFromConsumer.
    /// </summary>
    public ManaConsumer activeConsumer;

    /// <summary>
    /// Cached by ConfigureForInventory and read by the element filter check.
    /// </summary>
    private ItemType carriedItem;

    protected override void Awake()
    {
        base.Awake();

        MaterialManager.AssignToManaSprite(spriteRender);
    }

    /// <summary>
    /// Forward first, then each sorted outlet except the one already tried; the occupied block's
    /// path structure must be a ManaPipe to supply the outlet list.
    /// </summary>
    public override bool TryAddNextAutoNode()
    {
        /*
        Instead of requiring them to look for inventories to deposit into
        the mana goes in the direction it was pushed,
        and then checks each of the outlets ON THE PIPE, in priority order to find the one that works
        */

        int disallowedDirection = -1;

        if(moveDir != -1)
        {
            if(TryAddNode(moveDir))
            {
                return true;
            }
            disallowedDirection = moveDir;
        }

        //Than look for local outlets in priority order
        ManaPipe manaPipe = (ManaPipe)occupiedAutoPath;
        for(var i = 0; i < manaPipe.sortedOutlets.Count; i++)
        {
            int localOutlet = manaPipe.sortedOutlets[i];
            if(localOutlet == disallowedDirection) continue;

            if(TryAddNode(localOutlet))
            {
                return true;
            }
        }

        return false;
    }

    public override void LoadFromData(AgentData data)
    {
        base.LoadFromData(data);

        chargeRemaining = data.FloatProperty("charge");
        
        // Reattaches to a consumer on the block's overlay so UpdateWhileAtTarget resumes drawing
        // after a load; a diffuser leaves activeConsumer null.
        if(moveState == MoveState.ReachedTarget)
        {
            Structure attachedStructure = occupiedNode.parentBlock.overlayStructure;
            if(null != attachedStructure && attachedStructure is ManaConsumer)
            {
                activeConsumer = (ManaConsumer)attachedStructure;

            }
            
        }

        ConfigureForInventory();
    }

    public override AgentData GetData()
    {
        AgentData agentData = base.GetData();
        agentData.AddFloat("charge", chargeRemaining);
        return agentData;
    }

    public override void OnMoveDirChanged()
    {

    }

    public override void ConfigureForInventory()
    {
        carriedItem = inventory.AnyItem();
        spriteRender.sprite = IconManager.SpriteForItem(carriedItem);
        // Color.Lerp clamps charge to 0..1, so a full charge shows white and an empty one grey.
        spriteRender.color = Color.Lerp(Color.grey, Color.white, chargeRemaining);

        var attributes = particles.main;
        var endColor = ColorManager.ColorForElement(carriedItem);
        // Particles run from halfway between white and the element colour out to the full element
        // colour.
        var startColor = Color.Lerp(Color.white, endColor, 0.5f);
        attributes.startColor = new ParticleSystem.MinMaxGradient(startColor, endColor);
    }

    /// <summary>
    /// Mana ignores terrain and always moves at Data.ManaMoveSpeed.
    /// </summary>
    protected override void RecalcMoveSpeedForTerrain()
    {
        currentMoveSpeed = Data.ManaMoveSpeed;
    }

    protected override void OnFullyArrivedAtOccupiedNode()
    {
        //If we found a diffuser, stop
        Structure overlayStructure = occupiedNode.GetOverlayStructure();
        if(null != overlayStructure && overlayStructure.type == StructureType.ManaDiffuser)
        {
            StopMovementAtEndOfPath();
            moveState = MoveState.ReachedTarget;
            // Clearing the direction makes the next recalc look it up again.
            moveDir = -1;

            ManaDiffuser diffuser = (ManaDiffuser)overlayStructure;
            if(null != diffuser.linkedBuilding)
            {
                diffuser.linkedBuilding.TryBeginProduction();
            }
        }
        else if(null != overlayStructure && overlayStructure is ManaConsumer)
        {
            StopMovementAtEndOfPath();
            moveState = MoveState.ReachedTarget;
            moveDir = -1;
            activeConsumer = (ManaConsumer)overlayStructure;
        }
        else
        {
            //If not, recalc your direction and keep going
            base.OnFullyArrivedAtOccupiedNode();
        }
    }

    protected override void OnFailedToFindValidAutoNode()
    {
        base.OnFailedToFindValidAutoNode();

        // With no direction, the next RecalcPathFromOccupied falls back to the path structure's
        // default before TryAddNextAutoNode runs.
        moveDir = -1;
    }

    /// <summary>
    /// Each frame at the target the consumer may draw from this item; on success the visuals
    /// refresh, and at zero charge or below the item leaves.
    /// </summary>
    protected override void UpdateWhileAtTarget()
    {
        if(null != activeConsumer && activeConsumer.TryDisperse(this))
        {
            ConfigureForInventory();
            if(chargeRemaining <= 0f)
            {
                //Flush Empty - start moving again
                DetachFromConsumer();
            }
        }
    }

    public void DetachFromConsumer()
    {
        // Set to Moving before the recalc so that a failure there goes through the stop in
        // OnFailedToFindValidAutoNode.
        moveState = MoveState.Moving;
        RecalcPathFromOccupied();

        activeConsumer = null;
    }

    void TryDepositMana()
    {
        Structure overlayStructure = occupiedNode.GetOverlayStructure();
        if(null != overlayStructure)
        {
            if(overlayStructure.type == StructureType.ManaDiffuser)
            {
                RemoveFromGame(true);
            }
        }
    }

    void TryDeposit(Building hitBuilding)
    {
        Inventory buildingInventory = hitBuilding.inventory;


        if(carriedItem == ItemType.None)
        {
            Debug.LogError("No item type assigned to boulder");
            return;
        }

        int itemCount = inventory.Count(carriedItem);
        int spaceAvailable = buildingInventory.RemainingItemCapacity(carriedItem, SlotFilter.ExcludeOutput);
        if (itemCount == 0)
        {
            Debug.LogError("Boulder has no inventory");
            return;
        }

        if(spaceAvailable < itemCount)
        {
            return;
        }

        ItemTransferResult transferResult = Item.TryTransfer(carriedItem, itemCount, itemCount, inventory, buildingInventory);
        if (transferResult == ItemTransferResult.Success)
        {
            OnInventoryChanged();
            hitBuilding.OnInventoryChanged();
        }
    }

    /// <summary>
    /// Only ManaPipe nodes are accepted. An overlay there is read as a ManaPipeStructure whose
    /// elementType must match the carried item, and a bare pipe accepts any item.
    /// </summary>
    public override bool IsCompatibleWithPotentialNextNode(NavData node)
    {
        if(node.navPathType != NavPathType.ManaPipe)
        {
            return false;
        }

        var overlayStructure = node.GetOverlayStructure();

        if(null != overlayStructure)
        {
            ItemType propagatedFilter = ((ManaPipeStructure)overlayStructure).elementType;

            return Item.MatchesFilter(carriedItem, propagatedFilter);
        }
        return true;
    }

    public override void OnInventoryChanged()
    {
        base.OnInventoryChanged();
        
        // Because removal happens on an empty inventory, depositing the whole stack, which calls
        // OnInventoryChanged, also ends the item.
        if(inventory.Count() <= 0)
        {
            RemoveFromGame(true);
        }
    }
}
