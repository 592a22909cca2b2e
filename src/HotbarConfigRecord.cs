/*
 * Maps hotbar slot numbers from 1 to Data.MaxHotbarNum to items of several enum kinds. It converts
 * them to and from HotbarConfigData properties named "slotN", with values of the form
 * "prefix;name", where a single letter marks the kind.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using Facepunch;

public class HotbarConfigRecord {

	public int assignedSlot;

	public Dictionary<int, object> items;	// The goal here is to be able to cast to anything if required

	public HotbarConfigRecord () {
		items = new Dictionary<int, object>();
	}

	public HotbarConfigRecord (params object[] initialItems) {
		items = new Dictionary<int, object>();
		if (null != initialItems) {
			for (int i = 0; i < initialItems.Length; i++) {
				// Keys start at 1 to match the slot numbering in GetData and LoadFromData, so the
				// first argument fills slot 1.
				items[i + 1] = initialItems[i];
			}
		} 
	}

	public HotbarConfigData GetData () {
		HotbarConfigData data = new HotbarConfigData();
		data.assignedSlot = assignedSlot;
		// Slots beyond MaxHotbarNum and items of any type not listed below are not written.
		for (int i = 1; i <= Data.MaxHotbarNum; i++) {
			object slotItem;
			bool hasItem = items.TryGetValue(i, out slotItem);
			if (hasItem) {
				if (slotItem is BuildingType) {
					data.AddProperty("slot" + i, "b;" + ((BuildingType)slotItem).ToString());
				} else if (slotItem is StructureType) {
					data.AddProperty("slot" + i, "s;" + ((StructureType)slotItem).ToString());
				} else if (slotItem is CursorTool) {
					data.AddProperty("slot" + i, "c;" + ((CursorTool)slotItem).ToString());
				} else if (slotItem is ItemType) {
					data.AddProperty("slot" + i, "i;" + ((ItemType)slotItem).ToString());
				} else if (slotItem is GroundType) {
					data.AddProperty("slot" + i, "g;" + ((GroundType)slotItem).ToString());
				}
			}
		}
		return data;
	}

	public void LoadFromData (HotbarConfigData data) {
		assignedSlot = data.assignedSlot;
		for (int i = 1; i <= Data.MaxHotbarNum; i++) {
			string key = "slot" + i;
			string slotText = data.GetProperty(key);
			if (null != slotText) {
				// parts[0] is the kind letter and parts[1] the name. An unknown letter leaves the
				// slot as it was, and items is not cleared first, so slots absent from data keep
				// their earlier values.
				string[] parts = slotText.Split(new char[]{';'});
				if (parts[0] == "b") {
					items[i] = Enum.Parse(typeof(BuildingType), parts[1]);
				} else if (parts[0] == "s") {
					items[i] = Enum.Parse(typeof(StructureType), parts[1]);
				} else if (parts[0] == "c") {
					// Cursor tools go through Data.TryParseCursorTool instead of Enum.Parse.
					items[i] = Data.TryParseCursorTool(parts[1]);
				} else if (parts[0] == "i") {
					items[i] = Enum.Parse(typeof(ItemType), parts[1]);
				} else if (parts[0] == "g") {
					items[i] = Enum.Parse(typeof(GroundType), parts[1]);
				}
			}
		}
	}
}
