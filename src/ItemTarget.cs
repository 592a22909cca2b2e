using System;
using UnityEngine;

/// <summary>
/// An item target just represents a single target design for a worker to go put or pick up items at a particular spot.
/// It is just positional and needs a parent object.
/// </summary>
#pragma warning disable 0618
public class ItemTarget {
	[NonSerialized] //for system.xml only
	public AccessPoint parentAccessPoint;
	public ItemType itemFilter;
	public SlotType accessType;
	public bool isActiveInRecipe;

	public ItemTarget (AccessPoint parent, ItemType itemType, SlotType accessType)
	{
		this.parentAccessPoint = parent;
		this.itemFilter = itemType;
		this.accessType = accessType;
	}
	/// <summary>
	/// Gives "offset/type". parentAccessPoint is not serialized, so it must be set again before
	/// this is called.
	/// </summary>
	public string SerializedValue()
	{
		return PositionData.Write (this.parentAccessPoint.offset) + "/" + itemFilter.ToString ();
	}
	/// <summary>
	/// Storage both accepts and provides. Input and Construction only accept; Resource, Output and
	/// Merchant only provide.
	/// </summary>
	public bool CanAccept()
	{
		return accessType == SlotType.Storage || accessType == SlotType.Input || accessType == SlotType.Construction;
	}
	public bool CanProvide()
	{
		return accessType == SlotType.Storage || accessType == SlotType.Resource || accessType == SlotType.Output || accessType == SlotType.Merchant;
	}
}
#pragma warning restore 0618
