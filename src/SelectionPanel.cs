/*
 * Builds a details panel for whatever the cursor has selected, and rebuilds all of it on each Show
 * call. Show stores the selection in the panel's own CursorTarget and passes the root layout and
 * header section to Menu.ClearGridExcept. It then appends StatusGroups under rootLayoutGroup:
 * first an inventory section that depends on the kind of target, then configuration grids for any
 * building, conveyor or overlay structure it carries. The grid items and progress bars created are
 * tracked in gridItems and chargeProgressItems, which are emptied at the start of every rebuild.
 * Refresh and IsShowing both work from the stored target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectionPanel : MonoBehaviour {

    /// <summary>
    /// Passed to Menu.ClearGridExcept in Show as the child to keep when the rest of the root layout
    /// is cleared.
    /// </summary>
    public GameObject headerSection;
    public Text headerText;
    public GameObject triggerTypeGridItemPrefab;
    public GameObject inventoryGridItemPrefab;
    public GameObject headerGridItemPrefab;
    public GameObject chargeProgressItemPrefab;
    
    /// <summary>
    /// Inventory rows and configurable grid items from the current rebuild; PlayerInventoryItem
    /// icons made through Menu.AddPlayerInventoryGridItem are not added here.
    /// </summary>
    public List<GridItem> gridItems;
    /// <summary>
    /// Progress bars added by AddChargeProgress during the current rebuild.
    /// </summary>
    public List<ChargeProgressItem> chargeProgressItems;
    public LayoutGroup rootLayoutGroup;

    public GameObject gridInventoryStatusGroup;

    /// <summary>
    /// AddStatusGroup instantiates this prefab when isGrid is false and statusGroupGridPrefab when
    /// it is true.
    /// </summary>
    public GameObject statusGroupPrefab;
    public GameObject statusGroupGridPrefab;

    /// <summary>
    /// CursorTarget owned by the panel, created on the first assigned Show and overwritten through
    /// Copy on later ones; Refresh and IsShowing read it rather than the caller's object.
    /// </summary>
    public CursorTarget target;

    /// <summary>
    /// The lists are created here so the Clear and Add calls in Show always have an instance to
    /// work on.
    /// </summary>
    void Awake() {
        gridItems = new List<GridItem>();
        chargeProgressItems = new List<ChargeProgressItem>();
    }

    public void Hide() {
      gameObject.SetActive(false);
    }

    /// <summary>
    /// Hide leaves target untouched, so after hiding, the activeInHierarchy check is what makes
    /// this return false for the same object.
    /// </summary>
    public bool IsShowing(BehaviorTarget otherObject) {
        return (target != null && target.isAssigned && target.behaviorTarget == otherObject && gameObject.activeInHierarchy);
    }
  
    /// <summary>
    /// An unassigned Show and Hide both leave target holding the last assigned selection, so a
    /// Refresh after either one rebuilds that selection and reactivates the panel.
    /// </summary>
    public void Refresh() {
        if (target != null) {
            Show(target);
        }
    }

    public void Show(CursorTarget targetToShow) {

        // Returns before target, the lists or the layout are touched, so the previous contents
        // stay in place under the inactive object.
        if (targetToShow == null || !targetToShow.isAssigned) {
            Hide();
            return;
        }

        if (target == null) {
            target = new CursorTarget();
        }
        target.Copy(targetToShow);
        gameObject.SetActive(true);

        // The title is read from the argument, not from the stored copy.
        headerText.text = targetToShow.Title();

        Menu.ClearGridExcept(rootLayoutGroup, headerSection);

        // These are cleared to match the cleared layout, so the lists never point at items from an
        // earlier rebuild.
        gridItems.Clear();
        chargeProgressItems.Clear();

        BehaviorTarget bt = target.behaviorTarget;

        // An inventory section appears only when there is an inventory that does not deposit to
        // the player. Base is tested before Market, and a House falls through to
        // DrawInventoryAsSlots only in simple consumption mode.
        if (null != bt && null != bt.inventory && !bt.inventory.depositsToPlayer) {
            if (bt is Base) {
                DrawInventoryAsIconGrid(bt);
            }
            else if (bt is Market) {
                DrawMarketInventory(bt);
            }

            // Don't show buildings for house inventory (it was confusing), unless we're
            // in "simple consumption" mode
            else if (!(bt is House) || GameManager.useSimpleConsumption) {
                DrawInventoryAsSlots(bt);
            }
        } 

        // These three checks are not exclusive. Each non-null part appends its own groups, in the
        // order building, conveyor, overlay structure.
        if (null != targetToShow.building) {
            ShowConfigGrid(targetToShow.building);
        }

        if (null != targetToShow.conveyor) {
            ShowConfigGrid(targetToShow.conveyor);
        }

        if (null != targetToShow.overlayStructure) {
            ShowConfigGrid(targetToShow.overlayStructure);
        }
    }

    /// <summary>
    /// Draws two groups. Supply has one slot row per house good type, and Items is an icon grid
    /// with only the filled slots of the real inventory.
    /// </summary>
    void DrawMarketInventory(BehaviorTarget t) {
        Market b = (Market) t;

        StatusGroup supplyStatusGroup = AddStatusGroup("Supply");

        InventoryGridItem itemGridItem;
        GridItem newItem;
        for (int i = 0; i < Data.Instance.houseGoodTypes.Count; i++) {
            newItem = Menu.InstantiatedGridItem(inventoryGridItemPrefab, supplyStatusGroup.layoutGroup);
            itemGridItem = (InventoryGridItem)newItem;
            gridItems.Add(itemGridItem);
            itemGridItem.parentBuilding = b;
            // The row shows the market's phantom slot for that good type, not a slot from
            // t.inventory.
            itemGridItem.LoadItemSlot(b.phantomSlots[Data.Instance.houseGoodTypes[i]]);
        }

        StatusGroup itemStatusGroup = AddStatusGroup("Items", true);

        // Empty slots are skipped here. For example, a market with 6 slots, 2 of them filled,
        // shows 2 icons.
        for (int i = 0; i < t.inventory.SlotCount(); i++) {
            ItemSlot itemSlot = t.inventory.SlotAtIndex(i);

            if (itemSlot.filledItemType != ItemType.None) {
                PlayerInventoryItem playerInventoryItem = Menu.AddPlayerInventoryGridItem(itemStatusGroup.layoutGroup);
                playerInventoryItem.LoadItem(itemSlot.filledItemType, itemSlot.itemCount);
            }
        }
    }

    /// <summary>
    /// Draws exactly one icon per slot, so icon positions follow slot indices. A filled slot shows
    /// its type and count, an empty slot with a designation shows the designated type, and any
    /// other slot is blank.
    /// </summary>
    void DrawInventoryAsIconGrid(BehaviorTarget t) {
        
        StatusGroup itemStatusGroup = AddStatusGroup("Inventory", true);
        PlayerInventoryItem playerInventoryItem;

        for (int i = 0; i < t.inventory.SlotCount(); i++) {
            ItemSlot itemSlot = t.inventory.SlotAtIndex(i);
            if (itemSlot.filledItemType != ItemType.None) {
                playerInventoryItem = Menu.AddPlayerInventoryGridItem(itemStatusGroup.layoutGroup);
                playerInventoryItem.LoadItem(itemSlot.filledItemType, itemSlot.itemCount);
            }
            else if (itemSlot.designatedItemType != ItemType.None) {
                playerInventoryItem = Menu.AddPlayerInventoryGridItem(itemStatusGroup.layoutGroup);
                playerInventoryItem.LoadEmptyDesignatedItem(itemSlot.designatedItemType);
            }
            else {
                playerInventoryItem = Menu.AddPlayerInventoryGridItem(itemStatusGroup.layoutGroup);
                playerInventoryItem.LoadEmpty();
            }
        }
    }

    /// <summary>
    /// Splits slots by capacity. Slots with rawCapacity 1 become icons in a grid group, and all
    /// others become InventoryGridItem rows in a list group with its header hidden. Each group is
    /// created lazily on the first slot of its kind, so group order follows first occurrence. With
    /// capacities [5, 1, 5], the row group comes first and holds both 5-slots, and the icon grid
    /// follows.
    /// </summary>
    void DrawInventoryAsSlots(BehaviorTarget t) {

        StatusGroup inventoryStatusGroup = null;
        StatusGroup gridStatusGroup = null;

        for (int i = 0; i < t.inventory.SlotCount(); i++) {
            ItemSlot itemSlot = t.inventory.SlotAtIndex(i);

            if (itemSlot.rawCapacity == 1) {
                if (null == gridStatusGroup) {
                    gridStatusGroup = AddStatusGroup("Inventory", true);
                }

                PlayerInventoryItem playerInventoryItem = Menu.AddPlayerInventoryGridItem(gridStatusGroup.layoutGroup);
                // An empty single slot falls back to its designated type, and its own itemCount is
                // passed unchanged.
                ItemType itemType = (itemSlot.filledItemType == ItemType.None) ? itemSlot.designatedItemType : itemSlot.filledItemType;
                playerInventoryItem.LoadItem(itemType, itemSlot.itemCount);
            }
            else {
                if (null == inventoryStatusGroup) {
                    inventoryStatusGroup = AddStatusGroup("Inventory", false);
                    inventoryStatusGroup.headerSection.SetActive(false);
                }

                GridItem newItem = Menu.InstantiatedGridItem(inventoryGridItemPrefab, inventoryStatusGroup.layoutGroup);
                InventoryGridItem itemSlotGridItem = (InventoryGridItem)newItem;
                gridItems.Add(itemSlotGridItem);
                // Unity's GetComponent gives null when the target's GameObject has no Building
                // component, so parentBuilding can be null for non-building targets.
                itemSlotGridItem.parentBuilding = t.GetComponent<Building>();
                itemSlotGridItem.LoadItemSlot(itemSlot);
            }
        }
    }

    /// <summary>
    /// Appends, in this order: an item-filter editor when one exists, a Mana group, a Steam bar
    /// and, for lodges, a Supplies group.
    /// </summary>
    void ShowConfigGrid(Building b) {
        
        if (null != b.itemFilter) {
            StatusGroup triggerTypeStatusGroup = AddStatusGroup("Item Filter");

            TriggerTypeGridItem newItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, triggerTypeStatusGroup.layoutGroup);
            gridItems.Add(newItem);
            newItem.Load(b.itemFilter, new ConfigurableItem());
        }

        // The first pass collects only elements with a progress value, so the Mana group is
        // created only when at least one bar will go in it. Bars keep the order of
        // Data.Instance.elementTypes, and ProgressValueForElement is called again for each listed
        // element.
        List<ItemType> elements = new List<ItemType>();
        for (int i = 0; i < Data.Instance.elementTypes.Count; i++) {
            ItemType elementType = Data.Instance.elementTypes[i];
            ProgressValue progressValue = b.ProgressValueForElement(elementType);
            if (null != progressValue) {
                elements.Add(elementType);
            }
        }

        if (elements.Count > 0) {
            StatusGroup progressItemStatusGroup = AddStatusGroup("Mana");
            for (int i = 0; i < elements.Count; i++) {
                AddChargeProgress(b.ProgressValueForElement(elements[i]), progressItemStatusGroup);
            }
        }

        if (null != b.progressValueSteam) {
            StatusGroup steam = AddStatusGroup("Steam");
            AddChargeProgress(b.progressValueSteam, steam);
        }

        // A Lodge is cast to House. Supplies always starts with food, then adds one more bar per
        // upgrade level up to four; for example, upgradeLevel 2 gives food, shelter and clothing,
        // which is three bars.
        if (b.type == BuildingType.Lodge) {
            House house = (House)b;
            // Without a food value, no Supplies group is drawn at all, whatever the upgrade level.
            if (house.progressValueFood != null) {
                StatusGroup supplies = AddStatusGroup("Supplies");
                AddChargeProgress(house.progressValueFood, supplies);
                if (house.upgradeLevel >= 1) {
                    AddChargeProgress(house.progressValueShelter, supplies);
                }
                if (house.upgradeLevel >= 2) {
                    AddChargeProgress(house.progressValueClothing, supplies);
                }
                if (house.upgradeLevel >= 3) {
                    AddChargeProgress(house.progressValueMedicine, supplies);
                }
                if (house.upgradeLevel >= 4) {
                    AddChargeProgress(house.progressValueLuxury, supplies);
                }
            }
        }
    }

    /// <summary>
    /// Conveyors contribute only an item-filter editor, and only when they have a filter.
    /// </summary>
    void ShowConfigGrid(ItemConveyor c) {
        if (null != c.itemFilter) {
            StatusGroup triggerTypeStatusGroup = AddStatusGroup("Item Filter");

            TriggerTypeGridItem newItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, triggerTypeStatusGroup.layoutGroup);
            gridItems.Add(newItem);
            newItem.Load(c.itemFilter, new ConfigurableItem());
        }
    }


    /// <summary>
    /// Chooses the editors by s.type and casts s to the matching class, so type and class must
    /// agree. Each case adds its groups in a fixed order, and structure types not listed add
    /// nothing.
    /// </summary>
    void ShowConfigGrid(Structure s) {

        if (s.type == StructureType.LogicGate) {
            LogicGate g = (LogicGate)s;

            StatusGroup triggerTypeStatusGroup = AddStatusGroup("Gate Type");
            TriggerTypeGridItem triggerTypeGridItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, triggerTypeStatusGroup.layoutGroup);
            gridItems.Add(triggerTypeGridItem);
            // The gate itself is loaded, with ConfigurableLogicType as the descriptor.
            triggerTypeGridItem.Load(g, new ConfigurableLogicType());
        }
        else if (s.type == StructureType.LogicFunctionMath) {
            LogicFunctionMath m = (LogicFunctionMath)s;

            StatusGroup operatorStatusGroup = AddStatusGroup("Operator");
            TriggerTypeGridItem operatorGridItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, operatorStatusGroup.layoutGroup);
            gridItems.Add(operatorGridItem);
            operatorGridItem.Load(m, new ConfigurableMathFunction());

            StatusGroup valueStatusGroup = AddStatusGroup("Set Value");
            TriggerTypeGridItem valueGridItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, valueStatusGroup.layoutGroup);
            gridItems.Add(valueGridItem);
            // The operator editor gets the whole structure, while Set Value gets only its
            // storedValue with a float descriptor.
            valueGridItem.Load(m.storedValue, new ConfigurableFloat());
        }
        else if (s.type == StructureType.LogicFunctionTimer) {
            LogicFunctionTimer f = (LogicFunctionTimer)s;

            StatusGroup valueStatusGroup = AddStatusGroup("Timer Duration");
            TriggerTypeGridItem valueGridItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, valueStatusGroup.layoutGroup);
            gridItems.Add(valueGridItem);
            valueGridItem.Load(f.maxTime, new ConfigurableFloat());
        }
        else if (s.type == StructureType.InventorySensor) {
            InventorySensor i = (InventorySensor)s;

            StatusGroup triggerTypeStatusGroup = AddStatusGroup("Offset");
            TriggerTypeGridItem triggerTypeGridItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, triggerTypeStatusGroup.layoutGroup);
            gridItems.Add(triggerTypeGridItem);
            // The offset editor is loaded with the sensor itself, and the filter editor is loaded
            // with its itemFilter.
            triggerTypeGridItem.Load(i, new ConfigurableGridPos());

            StatusGroup typeStatusGroup = AddStatusGroup("Item Filter");
            TriggerTypeGridItem typeGridItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, typeStatusGroup.layoutGroup);
            gridItems.Add(typeGridItem);
            typeGridItem.Load(i.itemFilter, new ConfigurableItem());
        }
        else if (s.type == StructureType.AgentTrigger) {
            AgentTrigger a = (AgentTrigger)s;

            StatusGroup triggerTypeStatusGroup = AddStatusGroup("Trigger");
            TriggerTypeGridItem triggerTypeGridItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, triggerTypeStatusGroup.layoutGroup);
            gridItems.Add(triggerTypeGridItem);
            // The same AgentTrigger is loaded into two grid items, and only the Configurable
            // instance passed to each differs.
            triggerTypeGridItem.Load(a, new ConfigurableTriggerType());
            
            StatusGroup offsetStatusGroup = AddStatusGroup("Offset");
            TriggerTypeGridItem offsetGridItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, offsetStatusGroup.layoutGroup);
            gridItems.Add(offsetGridItem);
            offsetGridItem.Load(a, new ConfigurableGridPos());

            StatusGroup typeStatusGroup = AddStatusGroup("Item Filter");
            TriggerTypeGridItem typeGridItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, typeStatusGroup.layoutGroup);
            gridItems.Add(typeGridItem);
            typeGridItem.Load(a.itemFilter, new ConfigurableItem());
        }
        else if (s.type == StructureType.Sorter) {
            Sorter i = (Sorter)s;

            StatusGroup typeStatusGroup = AddStatusGroup("Item Filter");
            TriggerTypeGridItem typeGridItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, typeStatusGroup.layoutGroup);
            gridItems.Add(typeGridItem);
            typeGridItem.Load(i.itemFilter, new ConfigurableItem());

            // Sorter, Pusher, Grabber and RailStop each end with an Active toggle placed after
            // their other groups.
            AddActiveToggle(i.activeState);
        }
        else if (s.type == StructureType.Pusher) {
            Pusher i = (Pusher)s;

            StatusGroup typeStatusGroup = AddStatusGroup("Item Filter");
            TriggerTypeGridItem typeGridItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, typeStatusGroup.layoutGroup);
            gridItems.Add(typeGridItem);
            typeGridItem.Load(i.itemFilter, new ConfigurableItem());
            
            AddActiveToggle(i.activeState);
        }
        else if (s.type == StructureType.Grabber) {
            Grabber i = (Grabber)s;

            StatusGroup typeStatusGroup = AddStatusGroup("Item Filter");
            TriggerTypeGridItem typeGridItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, typeStatusGroup.layoutGroup);
            gridItems.Add(typeGridItem);
            typeGridItem.Load(i.itemFilter, new ConfigurableItem());

            AddActiveToggle(i.activeState);
        }
        else if (s.type == StructureType.RailStop) {
            RailStop i = (RailStop)s;

            StatusGroup typeStatusGroup = AddStatusGroup("Access Type");
            TriggerTypeGridItem typeGridItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, typeStatusGroup.layoutGroup);
            gridItems.Add(typeGridItem);
            typeGridItem.Load(i.accessType, new ConfigurableAccess());
            
            AddActiveToggle(i.activeState);
        }
    }

    /// <summary>
    /// Adds a group headed Active holding one grid item bound to the given boolean property.
    /// </summary>
    void AddActiveToggle(PropertyItem<bool> propertyItem) {
        StatusGroup activeStatusGroup = AddStatusGroup("Active");
        TriggerTypeGridItem activeGridItem = (TriggerTypeGridItem)Menu.InstantiatedGridItem(triggerTypeGridItemPrefab, activeStatusGroup.layoutGroup);
        gridItems.Add(activeGridItem);
        activeGridItem.Load(propertyItem, new ConfigurableActiveState());
    }

    /// <summary>
    /// Groups made through this overload use the list-style prefab.
    /// </summary>
    StatusGroup AddStatusGroup(string header) {
        return AddStatusGroup(header, false);
    }

    /// <summary>
    /// A null or empty header hides the group's header section and keeps the prefab's object name.
    /// Any other header also renames the object, for example to "Status Group Mana". Both prefabs
    /// must carry a StatusGroup component for the later member accesses to work.
    /// </summary>
    StatusGroup AddStatusGroup(string header, bool isGrid) {
        
        GameObject newObject = Instantiate(isGrid ? statusGroupGridPrefab : statusGroupPrefab, rootLayoutGroup.transform);

        StatusGroup sg = newObject.GetComponent<StatusGroup>();

        if (null == header || header.Length == 0) {
            sg.headerSection.SetActive(false);
        }
        else {
            sg.gameObject.name = "Status Group " + header;
            sg.headerText.text = header;
        }

        return sg;
    }

    /// <summary>
    /// The instantiated item is cast to ChargeProgressItem, so chargeProgressItemPrefab must yield
    /// that type. It is tracked in chargeProgressItems before being loaded with the value.
    /// </summary>
    void AddChargeProgress(ProgressValue p, StatusGroup parentGroup) {
        GridItem newItem = Menu.InstantiatedGridItem(chargeProgressItemPrefab, parentGroup.layoutGroup);
        ChargeProgressItem chargeProgressItem = (ChargeProgressItem)newItem;
        chargeProgressItems.Add(chargeProgressItem);
        chargeProgressItem.LoadProgress(p);
    }
}
