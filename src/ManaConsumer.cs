using UnityEngine;

/// <summary>
/// Stops mana packets on its cell and drains their charge into the linked building's value for
/// the carried element. The element consumers only let in their own element.
/// </summary>
public class ManaConsumer : ManaPipeStructure {
	public override void Initialize() {
		elementType = AssociatedElement(type);
	}

	// False while the building has no room for the element, so the packet waits on the cell.
	public bool TryDisperse(ManaPipeItem manaPipeItem) {
		if (null == linkedBuilding) {
			return false;
		}
		ItemType element = manaPipeItem.inventory.AnyItem();
		ProgressValue value = linkedBuilding.ProgressValueForElement(element);
		if (null == value) {
			value = linkedBuilding.CreateProgressValueForElement(element);
		}
		if (null == value || value.IsFull()) {
			return false;
		}
		float provided = ProvidedPerCharge(element);
		float charge = Mathf.Min(manaPipeItem.chargeRemaining, Data.ManaTransferRate * TimeManager.deltaGameTime, value.RemainingCapacity() / provided);
		manaPipeItem.chargeRemaining -= charge;
		value.ModifyValue(charge * provided);
		return true;
	}

	// The value a full packet adds to the building.
	float ProvidedPerCharge(ItemType element) {
		if (linkedBuilding.type == BuildingType.Teleporter) {
			return Data.TeleporterProgressPerManaItem;
		}
		switch (element) {
			case ItemType.PurifiedFire: return Data.FireManaProvidedByPipeItem;
			case ItemType.PurifiedWater: return Data.WaterManaProvidedByPipeItem;
			case ItemType.PurifiedEarth: return Data.EarthManaProvidedByPipeItem;
		}
		return Data.AirManaProvidedByPipeItem;
	}
}
