/*
 * Stores behavior settings as an ordered list of string key/value BehaviorProperty pairs, which
 * XmlSerializer writes as a Properties element holding Property items. The Add methods turn typed
 * values into strings and create the list on first use: bools become "1" or "0", lists are joined
 * with ';', positions go through PositionData and items through Item.Serialized. Most read methods
 * fetch the string with GetProperty and parse it back. On bad input they fall back to zero, empty,
 * null or Blank values, logging errors in most cases. Node and target reads also resolve positions
 * and ids through NavManager and TargetManager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Xml.Serialization;

public class PropertyList {

	/// <summary>
	/// Null until the first Add or SetNodeProperty call, and every reader treats null as an empty
	/// list.
	/// </summary>
	[XmlArrayAttribute("Properties"), XmlArrayItemAttribute("Property")]
	public List<BehaviorProperty> properties;

    /// <summary>
    /// XmlSerializer needs a public parameterless constructor to create instances when
    /// deserializing.
    /// </summary>
    public PropertyList()
    {
    }

    /// <summary>
    /// Appends without checking for an existing key, as every Add method does, so a repeated key
    /// adds a second entry that GetProperty never reaches.
    /// </summary>
    public void AddInt(string key, int value)
    {
        if (properties == null)
            properties = new List<BehaviorProperty>();
        properties.Add(new BehaviorProperty(key, value.ToString()));
    }

    public void AddFloat(string key, float value)
    {
        if (properties == null)
            properties = new List<BehaviorProperty>();
        // This ToString and float.TryParse in FloatProperty both use the current culture, so a
        // value reads back as written only under a matching culture.
        properties.Add(new BehaviorProperty(key, value.ToString()));
    }

    public void AddBool(string key, bool value)
    {
        if (properties == null)
            properties = new List<BehaviorProperty>();
        // BoolProperty treats any stored value other than "0" as true, so this pair reads back
        // exactly.
        string valString = value ? "1" : "0";
        properties.Add(new BehaviorProperty(key, valString));
    }

    public void AddProperty(string key, string value)
    {
        if (properties == null)
            properties = new List<BehaviorProperty>();
        properties.Add(new BehaviorProperty(key, value));
    }

    public void AddPosList(string key, List<GridPos> value)
    {
        if (properties == null)
            properties = new List<BehaviorProperty>();
        // Parts are joined with ';' and no leading or trailing separator: three positions give
        // "A;B;C", where each letter is a PositionData.Write result. An empty list stores an empty
        // string.
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < value.Count; i++)
        {
            if (i > 0)
                builder.Append(";");
            builder.Append(PositionData.Write(value[i]));
        }
        properties.Add(new BehaviorProperty(key, builder.ToString()));
    }

    public void AddItem(string key, ItemType item)
    {
        if (properties == null)
            properties = new List<BehaviorProperty>();
        properties.Add(new BehaviorProperty(key, Item.Serialized(item)));
    }

    public void AddItemList(string key, List<ItemType> value)
    {
        if (properties == null)
            properties = new List<BehaviorProperty>();
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < value.Count; i++)
        {   
            if (i > 0)
                builder.Append(";");
            builder.Append(Item.Serialized(value[i]));
        }
        properties.Add(new BehaviorProperty(key, builder.ToString()));
    }

    public void AddPosition(string key, GridPos value)
    {
        if (properties == null)
            properties = new List<BehaviorProperty>();
        properties.Add(
            new BehaviorProperty(key, PositionData.Write(value))
        );
    }

    /// <summary>
    /// Linear scan over all entries, so the cost grows with the number of stored properties.
    /// </summary>
    public bool HasProperty(string key)
    {
        if (properties == null)
            return false;
        for (int i = 0; i < properties.Count; i++)
        {
            if (properties[i].key == key)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the value of the first entry whose key matches, or null when the list is null or the
    /// key is missing.
    /// </summary>
    public string GetProperty(string key)
    {
        if (properties == null)
            return null;
        for (int i = 0; i < properties.Count;i++)
        {
            if (properties[i].key == key)
                return properties[i].value;
        }
        return null;
    }

    /// <summary>
    /// A null node adds nothing, and otherwise the node's SerializedValue is appended like any
    /// other property.
    /// </summary>
    public void SetNodeProperty(string key, NavData node)
    {
        if (node == null)
            return;
        if (properties == null)
            properties = new List<BehaviorProperty>();
        properties.Add(new BehaviorProperty(
            key, node.SerializedValue()
            ));
    }

    /// <summary>
    /// Reads either "pos" or "pos/index". "pos" returns the NavData at that grid position, and
    /// "pos/2" returns that node's subNodes[2]. A missing key or an unreadable position returns
    /// null without logging.
    /// </summary>
    public NavData NodeForProperty(string key)
    {
        string valString = GetProperty(key);
        if (valString != null)
        {
            string[] split = valString.Split('/');
            if (split.Length == 0)
            {
                Debug.LogError("Unable to parse node: " + valString);
                return null;
            }
            GridPos p;
            if (PositionData.ReadPosition(split[0], 
                out p))
            {
                NavData data = NavManager.Instance.GetData(p);
                if (null == data)
                {
                    Debug.LogError("Unable to load nav at pos " + p);
                    return null;
                }
                // With more than two '/' parts, the extra parts are ignored and the position's
                // node is returned.
                if (split.Length == 2)
                {
                    if (data.subNodes == null)
                    {
                        Debug.LogError("Tried to load sub nodes but couldn't find them " + p);
                        // When sub nodes are missing or the index is bad, the method falls back to
                        // the parent node rather than null.
                        return data;
                    }
                    int index;
                    if (int.TryParse(split[1], out index))
                    {
                        if (index < data.subNodes.Length)
                        {
                            return data.subNodes[index];
                        }
                        Debug.LogError("Sub node index " + index +" out of bounds of node " + data.position);
                        return data;
                    }
                    Debug.LogError("Unable to parse subNode Index " + (split[1])+" on "+ data.position);
                    return data;
                }
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// A missing or unreadable value also yields GridPos.Zero, so a stored zero position cannot be
    /// told apart from absence.
    /// </summary>
    public GridPos PosForProperty(string key)
    {
        string posString = GetProperty(key);
        if (posString == null)
        {            
            return GridPos.Zero;
        }
        GridPos retval;
        if (PositionData.ReadPosition(posString, out retval))
        {
            return retval;
        }
        return GridPos.Zero;
    }

    public Vector3 VectorForProperty(string key)
    {
        string posString = GetProperty(key);
        return PositionData.ReadVector(posString);
    }

    /// <summary>
    /// Wraps the node found at the parsed grid position in a TargetData, and returns
    /// TargetData.Blank with a logged error when parsing or lookup fails.
    /// </summary>
    public TargetData ReadTargetNode(string s)
    {
        GridPos p;
        if (PositionData.ReadPosition(s, out p))
        {
            NavData data = NavManager.Instance.GetData(p);
            if (null != data)
            {
                TargetData td = new TargetData(data);
                return td;
            }
            Debug.LogError("Couldn't find node at position " + p);
            return TargetData.Blank;
        }
        else
        {
            Debug.LogError("Couldn't read grid pos from string " + s);
            return TargetData.Blank;
        }
    }

    /// <summary>
    /// Picks the target source in priority order: a structure node when isTargetingStructure is
    /// set, then any node string, then the TargetManager entry for targetID.
    /// </summary>
    public TargetData TargetDataForProperty(TargetSavedData savedData)
    {
        if (savedData == null)
            return TargetData.Blank;
        TargetData retval;
        if (savedData.isTargetingStructure)
        {
            // it's in the navData
            retval = ReadTargetNode(
                 savedData.nodeString
                 );
            // When the node could not be resolved, structure stays unset and only an error is
            // logged, so the partly filled result is still returned.
            if (null == retval.nodeTarget)
            {
                Debug.LogError("Unable to read target structure node from " + savedData.nodeString);
            }
            else
            {
                retval.structure = retval.nodeTarget.GetNavStructure();
            }                                  
        }
        else if (savedData.nodeString != null)
        {            
            retval = ReadTargetNode(savedData.nodeString);
        }
        else
        {
            BehaviorTarget target = TargetManager.Get(savedData.targetID);
            if (null == target)
            {
                Debug.LogError("No target for id: " + savedData.targetID);
                return TargetData.Blank;
            }
            retval = new TargetData(target);
        }
        // isSpecified and the item are applied on every path except an unknown targetID, which
        // returns Blank early.
        retval.isSpecified = savedData.isSpecified;
        // Enum.IsDefined with a string matches member names exactly and case-sensitively, so a
        // numeric string such as "3" is ignored.
        if (savedData.itemType != null && Enum.IsDefined(typeof(ItemType), savedData.itemType))
        {
            retval.specifiedItem = (ItemType)Enum.Parse(typeof(ItemType), savedData.itemType); 
        }         
            
        return retval;
    }

    public BehaviorTarget BehaviorTargetForProperty(string key)
    {
        string targetId = GetProperty(key);
        if (targetId == null)
            return null;

        uint id;
        // Negative or non-numeric ids return null without any logged error.
        if (uint.TryParse(targetId, out id))
        {
            return TargetManager.Get(id);
        }
        return null;
    }

    public bool BoolProperty(string key)
    {
        string val = GetProperty(key);
        // Examples: "1" gives true, "0" gives false, a missing key gives false, and "false" gives
        // true.
        return val != null && val != "0";
    }

    /// <summary>
    /// A missing key returns 0 silently, while an unparsable value returns 0 and logs an error.
    /// </summary>
    public int IntProperty(string key)
    {
        string val = GetProperty(key);
        if (val == null)
            return 0;
        int intVal;
        if (int.TryParse(val, out intVal))
        {
            return intVal;
        }
        Debug.LogError("Unable to parse int property: " + val);
        return 0;
    }

    public float FloatProperty(string key)
    {
        string val = GetProperty(key);
        if (val == null)
            return 0.0f;
        float result;
        if (float.TryParse(val, out result))
        {
            return result;
        }
        Debug.LogError("Unable to parse float property: " + val);
        return 0.0f;
    }

    public List<GridPos> PosListForProperty(string key)
    {
        List<GridPos> retval = new List<GridPos>();
        string posList = GetProperty(key);
        if (posList == null)
            return retval;
        // Each ';'-separated part is parsed separately. Unreadable parts are logged and skipped,
        // so the result can be shorter than what was stored.
        string[] strings = posList.Split(';');
        foreach (string s in strings)
        {
            GridPos p;
            if (PositionData.ReadPosition(s, out p))
            {
                retval.Add(p);
            }
            else
                Debug.LogError("Can't read pos " + s);
        }
        return retval;
    }

    /// <summary>
    /// Passes the stored string to Item.Deserialized, which receives null when the key is missing.
    /// </summary>
    public ItemType ItemForProperty(string key)
    {
        string val = GetProperty(key);
        return Item.Deserialized(GetProperty(key));
    }

    public List<ItemType> ItemListForProperty(string key)
    {
        List<ItemType> ret = new List<ItemType>();

        string itemList = GetProperty(key);
        // An empty string returns an empty list, which matches what AddItemList writes for an
        // empty input.
        if (string.IsNullOrEmpty(itemList))
            return ret;

        string[] itemStrings = itemList.Split(';');
        foreach (string s in itemStrings)
        {
            ret.Add(Item.Deserialized(s));
        }
        return ret;
    }

    /// <summary>
    /// parsedEnum is left unchanged when the key is missing or the value is not an exact member
    /// name, so callers should preset a default.
    /// </summary>
    public void TryGetEnumProperty<T>(string key, ref T parsedEnum)
    {
        TryLoadEnumFromString<T>( GetProperty(key), ref parsedEnum);
    }

    public static void TryLoadEnumFromString<T>(string propertyString, ref T parsedEnum)
    {
        if (propertyString == null)
            return;

        // T must be an enum type, or Enum.IsDefined throws an ArgumentException.
        if (Enum.IsDefined(typeof(T), propertyString))
        {
            parsedEnum = (T)Enum.Parse(typeof(T), propertyString);
        }
    }

    
}
