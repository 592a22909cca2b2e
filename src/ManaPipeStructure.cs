/// <summary>
/// An overlay on a mana pipe cell (producer, diffuser, consumer, filter), linked to the building
/// under it. Packets only enter its cell when their element matches elementType (None lets all in).
/// </summary>
public class ManaPipeStructure : Structure {
	public ItemType elementType;
	public Building linkedBuilding;

	public virtual void LinkBuilding(Building b) {
		linkedBuilding = b;
		b.SetOverlayLink(this, true);
	}

	void LinkBuildingBelow() {
		Building b = BlockManager.HighestBuilding(block.Position);
		if (null != b) {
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
