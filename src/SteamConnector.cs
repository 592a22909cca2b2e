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
		b.SetOverlayLink(this, true);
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
