using UnityEngine;

/// <summary>
/// Joins the building under it to the steam pipe network: it carries the building's power
/// producer and consumer, so the flood in BlockManager.ConnectToPowerNetwork adds them from the
/// steam layer. A linked building shows a steam value.
/// </summary>
public class SteamConnector : Structure {
	public static ItemType displayedSteamProgressType = ItemType.Water;

	public Building linkedBuilding;

	public void LinkBuilding(Building b) {
		linkedBuilding = b;
		powerProducer = b.powerProducer;
		powerConsumer = b.powerConsumer;
		if (null == b.progressValueSteam) {
			b.progressValueSteam = new ProgressValue(displayedSteamProgressType);
		}
		if (null == powerProducer) {
			powerConsumer.onChangedDelegate = TakeSteam;
		}
		b.SetOverlayLink(this, true);
	}

	// While its network is fulfilled, the building's steam meter fills from the plants on the
	// network, whose meters are drawn down by what it takes, so they burn fuel again.
	void TakeSteam() {
		if (powerConsumer.FinalFulfillment() < 1f) {
			return;
		}
		foreach (Building plant in BuildingManager.Instance.buildings.GetList(BuildingType.SteamPowerPlant)) {
			if (powerConsumer.parentNetworks.Contains(plant.powerProducer.parentPowerNetwork)) {
				float taken = Mathf.Min(linkedBuilding.progressValueSteam.RemainingCapacity(), plant.progressValueSteam.currentValue);
				linkedBuilding.progressValueSteam.ModifyValue(taken);
				plant.progressValueSteam.ModifyValue(-taken);
			}
		}
	}

	void LinkBuildingBelow() {
		Building b = BlockManager.HighestBuilding(block.Position);
		if (null != b && b.CanLinkToSteam()) {
			LinkBuilding(b);
		}
	}

	public override void OnCreatedFromCursor(StructureType type) {
		LinkBuildingBelow();
	}

	// Buildings are loaded before structures (GameSaveFile), so the link is found again here.
	public override void LoadFromData(StructureData data) {
		base.LoadFromData(data);
		LinkBuildingBelow();
	}

	public override void RemoveFromGame(bool updateMetadata) {
		if (null != linkedBuilding) {
			linkedBuilding.SetOverlayLink(this, false);
		}
		base.RemoveFromGame(updateMetadata);
	}
}
