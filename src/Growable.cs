using UnityEngine;

/// <summary>
/// A resource source that grows, such as a tree or grain. It holds and offers its items only once
/// complete.
/// </summary>
public class Growable : ItemSource {

	public float growProgress;
	public float growTime = 30f;

	protected override void Awake() {
		base.Awake();
		isGrowable = true;
	}

	// A planted source grows over growTime seconds of game time, then shows and offers its items.
	void Update() {
		if (TimeManager.isPaused || growProgress >= 1f) {
			return;
		}
		growProgress += TimeManager.deltaGameTime / growTime;
		if (growProgress >= 1f) {
			CreateRandomRender();
			SetComplete();
		}
	}

	/// <summary>
	/// Fully grown: the inventory is filled and the source is registered for harvesting.
	/// </summary>
	public void SetComplete() {
		growProgress = 1f;
		inventory.FillDesignatedSlotsToCapacity();
		BuildingManager.Instance.AddItemSource(this);
	}

	// A loaded source that holds items is grown, and is registered for harvesting again.
	public override void LoadFromData(ItemSourceData data) {
		base.LoadFromData(data);
		if (IsGrown()) {
			growProgress = 1f;
			BuildingManager.Instance.AddItemSource(this);
		}
	}
}
