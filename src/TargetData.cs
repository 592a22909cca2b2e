/*
 * Describes what an agent or command aims at: a BehaviorTarget, a structure with its nav node, or
 * a bare nav node, plus an optional item filter. TargetNavNode prefers nodeTarget, while item,
 * transform and position queries prefer behaviorTarget and fall back to the node. Being a struct,
 * each copy is independent. Load and GetCopy copy all five fields, SerializedValue flattens the
 * value into TargetSavedData, and LoadFromCursor fills it from a CursorTarget.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct TargetData
{
    /// <summary>
    /// Goes through the two-argument constructor with nulls, so every reference is null,
    /// isSpecified is false and specifiedItem is None, the same state Clear leaves.
    /// </summary>
    public static TargetData Blank
    {
        get { return new TargetData(null, null); }
    }
    /// <summary>
    /// Only behaviorTarget and nodeTarget are checked, so a value holding just a structure still
    /// reports blank; isAssigned is its exact negation.
    /// </summary>
    public bool isBlank
    {
        get
        {
            return null == behaviorTarget && null == nodeTarget;
        }
    }
    public bool isAssigned
    {
        get
        {
            return null != this.behaviorTarget || null != this.nodeTarget;
        }
    }
    public void Clear()
    {
        behaviorTarget = null;
        structure = null;
        nodeTarget = null;
        isSpecified = false;
        specifiedItem = ItemType.None;
    }
    public BehaviorTarget behaviorTarget;
    public Structure structure;
    public NavData nodeTarget;
    public ItemType specifiedItem;
    public bool isSpecified; // if isSpecified then this is a specific structure, otherwise we're just targeting the nearest version of this thing
    public TargetData(BehaviorTarget behaviorTarget)
    {
        this.behaviorTarget = behaviorTarget;
        structure = null;
        nodeTarget = null;
        isSpecified = false;
        specifiedItem = ItemType.None;
    }
    /// <summary>
    /// Marks the target as specified and takes the structure's own node and filter item, which
    /// SerializedValue and ItemsAccepted then read.
    /// </summary>
    public TargetData(Structure structure)
    {
        this.behaviorTarget = null;
        this.structure = structure;
        this.nodeTarget = structure.ThisNode;
        isSpecified = true;
        specifiedItem = structure.ItemFilter();
    }
    public TargetData(NavData node)
    {
        behaviorTarget = null;
        structure = null;
        this.nodeTarget = node;
        isSpecified = false;
        specifiedItem = ItemType.None;
    }

    public TargetData(BehaviorTarget behaviorTarget, AccessPoint accessPoint)
    {
        this.behaviorTarget = behaviorTarget;
        structure = null;
        nodeTarget = null;
        isSpecified = false;
        specifiedItem = ItemType.None;
    }


    /// <summary>
    /// In both the structure and the node case the position string comes from nodeTarget; a
    /// structure only adds the isTargetingStructure flag. itemType is written as the enum name and
    /// only when it is not None, and targetID only when a behaviorTarget exists.
    /// </summary>
    public TargetSavedData SerializedValue()
    {
        TargetSavedData saveData = new TargetSavedData();
        saveData.isSpecified = this.isSpecified;
        if (null != structure)
        {
            saveData.nodeString = PositionData.Write(nodeTarget.position);
            saveData.isTargetingStructure = true;
        }
        else if (null != nodeTarget)
        {
            saveData.nodeString = PositionData.Write(nodeTarget.position);
        }
        if (specifiedItem != ItemType.None)
        {
            saveData.itemType = specifiedItem.ToString();
        }
        if (null != behaviorTarget)
        {
            saveData.targetID = behaviorTarget.targetID;
        }
        return saveData;
    }


    /// <summary>
    /// nodeTarget wins over behaviorTarget; returns null when neither is set.
    /// </summary>
    public NavData TargetNavNode()
    {
        if (null != nodeTarget)
        {
            return nodeTarget;
        }
        else if (null != behaviorTarget)
        {
            if (GameManager.agentsCanExchangeAnywhereOnBuilding)
            {
                return behaviorTarget.TargetNavNode();
            }
            else
            {
                return behaviorTarget.TargetNavNode();
            }
        }
        return null;
    }


    /// <summary>
    /// Reads straight through behaviorTarget, so it needs a behaviorTarget to be set.
    /// </summary>
    public Inventory inventory
    {
        get { return behaviorTarget.inventory; }
    }


    public void OnInventoryChanged()
    {
        behaviorTarget.OnInventoryChanged();
    }


    public void Load(TargetData other)
    {
        behaviorTarget = other.behaviorTarget;
        structure = other.structure;
        nodeTarget = other.nodeTarget;
        isSpecified = other.isSpecified;
        specifiedItem = other.specifiedItem;
    }



    /// <summary>
    /// Looks for an ItemSource component on the behavior target first, then asks the node, else
    /// returns null.
    /// </summary>
    public ItemSource GetItemSource()
    {
        if (null != behaviorTarget)
        {
            return behaviorTarget.GetComponent<ItemSource>();
        }
        else if (null != nodeTarget)
        {
            return nodeTarget.GetItemSource();
        }
        return null;
    }



    /// <summary>
    /// An unassigned cursor resets everything. A cursor behavior target takes precedence and clears
    /// structure and node. isSpecified is left as it was.
    /// </summary>
    public void LoadFromCursor(CursorTarget other)
    {
        if (!other.isAssigned)
        {
            Debug.Log("Trying to load from unassigned cursor. Clear data");
            Clear();
            return;
        }
        behaviorTarget = other.behaviorTarget;
        if (null == other.behaviorTarget)
        {
            structure = other.GetActionStructure();
            nodeTarget = other.TargetNode();
        }
        else 
        {
            nodeTarget = null;
            structure = null;
        }
        // The cursor's item icon becomes the filter; without an icon the filter is reset to None.
        if (null != other.itemTargetIcon)
        {
            specifiedItem = other.itemTargetIcon.itemType;
        }
        else
        {
            specifiedItem = ItemType.None;
        }
    }

    /// <summary>
    /// False when no node resolves; otherwise mirrors that node's occupied flag.
    /// </summary>
    public bool IsObstructed()
    {
        return null != TargetNavNode() && TargetNavNode().isOccupied;
    }

    public static bool IsAssigned(TargetData testData)
    {
        return testData.isAssigned;
    }

    /// <summary>
    /// Checks structure before nodeTarget and behaviorTarget, so a structure target prints as the
    /// structure plus its node position.
    /// </summary>
    public override string ToString()
    {
        if (!isAssigned)
        {
            return "Unassigned";
        }
        if (null != structure)
        {
            return structure + " " + nodeTarget.position;
        }
        else if (null != nodeTarget)
        {
            return "Node "+nodeTarget.position;
        }
        if (null == behaviorTarget)
        {
            return "Empty";
        }
        return behaviorTarget.gameObject.name;
    }
    public TargetData GetCopy()
    {
        // Starts from a default value and copies every field through Load.
        TargetData newData = new TargetData { };
        newData.Load(this);
        return newData;
    }
    public Transform GetTransform()
    {
        if (null != behaviorTarget)
        {
            return behaviorTarget.transform;
        }
        else if (null != nodeTarget)
        {
            return nodeTarget.transform;
        }
        return null;
    }
    /// <summary>
    /// Returns Vector3.zero after logging an error when neither a behavior target nor a node is
    /// set.
    /// </summary>
    public Vector3 GetWorldVector()
    {
        if (null != behaviorTarget)
        {
            return behaviorTarget.ArrowTargetPosition();
        }
        else if (null != nodeTarget)
        {
            return nodeTarget.position.WorldVector;
        }
        Debug.LogError("Can't calculate world vector on " + this);
        return Vector3.zero;
    }



    /// <summary>
    /// Precedence: an explicit item filter, then the behavior target's list, then FilterRollable
    /// for a chute structure, then the node's resource item. Returns null rather than an empty list
    /// when none applies.
    /// </summary>
    public List<ItemType> ItemsAvailableForPickup()
    {
        if (specifiedItem != ItemType.None)
        {
            return new List<ItemType> { specifiedItem };
        }
        if (null != behaviorTarget)
        {
            return behaviorTarget.ItemsPotentiallyAvailableForPickup();
        }
        else if (null != structure && structure.type == StructureType.Chute)
        {
            return new List<ItemType> { ItemType.FilterRollable };
        }
        else if (null != nodeTarget && nodeTarget.resourceItem != ItemType.None)
        {
            return new List<ItemType> { nodeTarget.resourceItem };
        }
        return null;
    }



    /// <summary>
    /// Same precedence without the chute and node cases: a structure accepts only its own filter
    /// item.
    /// </summary>
    public List<ItemType> ItemsAccepted()
    {
        if (specifiedItem != ItemType.None)
        {
            return new List<ItemType> { specifiedItem };
        }
        if (null != behaviorTarget)
        {
            return behaviorTarget.ItemsAccepted();
        }
        else if (null != structure)
        {
            return new List<ItemType> { structure.ItemFilter() };
        }

        return null;
    }



    /// <summary>
    /// Any unspecified target shows as "nearest" whatever it holds. Specified targets check
    /// structure, then node, then behavior target.
    /// </summary>
    public string DisplayString()
    {
        if (!isSpecified)
        {
            return "nearest";
        }
        if (null != structure)
        {
            return structure.Title();
        }
        else if(null != nodeTarget)
        {
            return "location";
        }
        if (null == behaviorTarget)
        {
            return "Empty";
        }
        return behaviorTarget.Title();

    }

}
