/*
 * Keeps one count per item type in a dictionary. Every way of adding goes through AddItem, which
 * sums onto any existing count, so duplicate types in the constructor's counts or an added list
 * merge into one entry. MinusGold and MultipliedList build new lists and leave this one unchanged.
 */
using System.Collections.Generic;

/// <summary>
/// Item counts keyed by type; adding to a type already listed raises its count.
/// </summary>
public class ItemList {
	public Dictionary<ItemType, int> items;

	public ItemList(params ItemCount[] counts) {
		items = new Dictionary<ItemType, int>();
		foreach (ItemCount c in counts) {
			AddItemCount(c);
		}
	}

	public void AddItem(ItemType itemType, int value) {
		int current;
		// A missing type leaves current at 0, so the first add stores value itself. A negative
		// value lowers the count and may leave zero or below.
		items.TryGetValue(itemType, out current);
		items[itemType] = current + value;
	}

	public void AddItemCount(ItemCount itemCount) {
		AddItem(itemCount.itemType, itemCount.count);
	}

	public void AddList(List<ItemCount> list) {
		foreach (ItemCount c in list) {
			AddItemCount(c);
		}
	}

	public void Clear() {
		items.Clear();
	}

	public int Count(ItemType itemType) {
		int count;
		// An unlisted type returns 0 instead of throwing.
		items.TryGetValue(itemType, out count);
		return count;
	}

	/// <summary>
	/// Sums every listed type that the filter matches; a plain item type matches only itself.
	/// </summary>
	public int CountFilter(ItemType filter) {
		int sum = 0;
		foreach (KeyValuePair<ItemType, int> pair in items) {
			if (Item.MatchesFilter(pair.Key, filter)) {
				sum += pair.Value;
			}
		}
		return sum;
	}

	public List<ItemCount> ItemCountList() {
		List<ItemCount> list = new List<ItemCount>();
		foreach (KeyValuePair<ItemType, int> pair in items) {
			list.Add(new ItemCount(pair.Key, pair.Value));
		}
		return list;
	}

	public ItemList MinusGold() {
		ItemList result = new ItemList();
		foreach (KeyValuePair<ItemType, int> pair in items) {
			if (pair.Key != ItemType.Gold) {
				result.AddItem(pair.Key, pair.Value);
			}
		}
		return result;
	}

	public ItemList MultipliedList(int changeAmount) {
		ItemList result = new ItemList();
		foreach (KeyValuePair<ItemType, int> pair in items) {
			// Example: {Wood: 3} times 2 gives {Wood: 6}, and times 0 keeps Wood listed with a
			// count of 0.
			result.AddItem(pair.Key, pair.Value * changeAmount);
		}
		return result;
	}

	public void RemoveAll(ItemType type) {
		items.Remove(type);
	}

	public override string ToString() {
		return Data.PrintedList<ItemCount>(ItemCountList());
	}
}
