/*
 * Models one inventory slot: its role, intended item, current item, count and capacities, and
 * answers whether it can give or take a given item. It serializes as short XML attributes, with
 * filledItemType written through the filledItemTypeSerialized string.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

using LorveRen;
using Generative;
using UI.Icon;
using UI.Cursor;

[System.Serializable]
public class ItemSlot {

	[XmlAttribute("t")]
	public SlotType type;
	[XmlAttribute("d")]
	public ItemType designatedItemType; //Used only for SlotType.Design and unfilled SlotType.Storage
	[XmlIgnore]
	public ItemType filledItemType; 	//Determined by desginated type, can only exist as none if unfilled storage
	[XmlAttribute("count")]
	public int itemCount;
	[XmlAttribute("rawCap")]
	public int rawCapacity;
	[XmlAttribute("itemCap")]
	public int itemCapacity; //Capacity specific to item stored in raw capacity, if none specified, use raw capacity

	[XmlAttribute("a")]
	public bool active;

	/// <summary>
	/// Not serialized, so XML deserialization through the parameterless constructor leaves it
	/// false.
	/// </summary>
	[XmlIgnore]
	public bool isFilterConversion; 

	[XmlAttribute("f")]
	public string filledItemTypeSerialized {
		get {
			return Item.Serialized(filledItemType);
		}
		set {
			filledItemType = Item.Deserialized(value);
		}
	}

	public ItemSlot() {
		
	}

	/// <summary>
	/// itemCapacity starts out equal to rawCapacity, and the slot becomes a conversion slot only
	/// for the two filter item types.
	/// </summary>
	public ItemSlot(SlotType slotType, ItemType itemType, int rawCapacity = 1) {
		type = slotType;
		designatedItemType = itemType;
		this.rawCapacity = rawCapacity;
		this.itemCapacity = rawCapacity;
		active = true;
		isFilterConversion = (ItemType.FilterFuel == itemType || ItemType.FilterSchoolKnowledge == itemType);
	}

	
	/// <summary>
	/// Counts against rawCapacity, whereas isFull uses itemCapacity; SetFillTypeAndCapacity makes
	/// the two equal, since MaxCapacityForItem returns rawCapacity.
	/// </summary>
	public int remainingCapacity {
		get {
			return rawCapacity - itemCount;
		}
	}

	public bool isFull {
		get {
			return itemCount >= itemCapacity;
		}
	}

	/// <summary>
	/// A filled slot provides a matching item unless it is an Input slot. An unfilled slot with a
	/// matching designation provides always if it is Output, and as a Storage slot only while count
	/// &gt; 0.
	/// </summary>
	public bool CanCurrentlyProvide(ItemType searchType) {

		if(!active) {
			return false;
		}

		if(ItemType.None != filledItemType) {
			return Item.MatchesFilter(filledItemType, searchType) && type != SlotType.Input;
		}
		if(ItemType.None != designatedItemType && Item.MatchesFilter(designatedItemType, searchType)) {
			if(type == SlotType.Output) {
				return true;
			} else if (type == SlotType.Storage) {
				return itemCount > 0;
			}
		}
		return false;
	}

	/// <summary>
	/// Slot-role filters are checked first, then active and full. Filter items need a matching or
	/// None designation. Conversion slots need a nonzero converted amount that fits, unless
	/// overflow is allowed: count 8, capacity 10 and amount 3 give 11 and are refused.
	/// </summary>
	public bool CanCurrentlyAccept(ItemType testItemType, SlotFilter slotFilter) {
		if(slotFilter == SlotFilter.ExcludeOutput && type == SlotType.Output) {
			return false;
		}
		if(slotFilter == SlotFilter.InputOnly && type != SlotType.Input) {
			return false;
		}
		if(slotFilter == SlotFilter.OutputOnly && type != SlotType.Output) {
			return false;
		}
		if(slotFilter == SlotFilter.ExcludeInput && type == SlotType.Input) {
			return false;
		}
		if(!active) {
			return false;
		}
		if(isFull) {
			return false;
		}
		if(Item.IsFilter(testItemType)) {
			return designatedItemType == testItemType || ItemType.None == designatedItemType;
		} else if (isFilterConversion) {
			int filterAmount = Item.ConvertedFilterValue(testItemType, designatedItemType);
			if(filterAmount == 0) {
				return false;
			}
			if(GameManager.allowFilterOverflow) {
				return true;
			}
			return itemCount + filterAmount <= itemCapacity;
		} else if(ItemType.None != filledItemType) {
			return testItemType == filledItemType;
		} 
		return Item.MatchesFilter(testItemType, designatedItemType);
	}

	public override string ToString() {
		return "Slot " + type + " " + designatedItemType + "/" + filledItemType;
	}

	public int MaxCapacityForItem(ItemType item) {
		return rawCapacity;
	}

	/// <summary>
	/// With rawCapacity 0 the error is logged and itemCapacity keeps its old value.
	/// </summary>
	public void SetFillTypeAndCapacity(ItemType item) {
		filledItemType = item;
		if(rawCapacity == 0) {
			Debug.LogError("Raw capacity not specified: " + item);
		} else {
			itemCapacity = MaxCapacityForItem(item);
		}
	}

	public int SellValue() {
		return Item.SellValueForItem(filledItemType) * itemCount;
	}
}
