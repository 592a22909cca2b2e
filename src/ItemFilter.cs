using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0618
/// <summary>
/// A filter describes the types of items that can be stored in a particular inventory slot (useful for smelters, etc)
/// may be a single type or potentially multiple types
/// </summary>
public class ItemFilter {
	public ItemType requiredType;

	public List<ItemType> optionalMatchList = null;
	public List<ItemFilter> subRequirements = null;

	public ItemFilter(ItemType requiredType)
	{
		this.requiredType = requiredType;
	}
	public ItemFilter(List<ItemType> optionalTypes)
	{
		this.optionalMatchList = optionalTypes;
	}
	public ItemFilter(List<ItemFilter> requiredFilters)
	{
		this.subRequirements = requiredFilters;
	}

	/// <summary>
	/// Precedence is fixed: a sub-requirement list wins over the optional list, which wins over the
	/// single required type. An empty sub-requirement list matches every item.
	/// </summary>
	public bool MatchesFilter(ItemType item)
	{
		if (subRequirements != null) {
			for (int i = 0; i < subRequirements.Count; i++) {
				if (!subRequirements [i].MatchesFilter (item))
					return false;
			}
			return true;
		}
		if (optionalMatchList != null) {
			return Item.MatchesFilterList (item, optionalMatchList);
		}
		return Item.MatchesFilter (item, requiredType);
	}
}
#pragma warning restore 0618
