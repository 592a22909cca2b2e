/// <summary>
/// Overlay on a belt or chute: while active, items matching the filter are pushed out in the
/// facing direction when it is free, and go on as usual otherwise (AutoMover.TryAddNextAutoNode).
/// A positive logic signal activates it.
/// </summary>
public class Pusher : LogicStructure {
	public PropertyItem<bool> activeState;
	public PropertyItem<ItemType> itemFilter;

	protected override void Awake() {
		base.Awake();
		itemFilter = new PropertyItem<ItemType>();
		activeState = new PropertyItem<bool>();
		// A new pusher starts active; a save without the "active" key keeps this default.
		activeState.InitializeValue(true);
	}

	public override StructureData GetData() {
		StructureData data = base.GetData();
		data.AddItem("itemFilter", itemFilter.value);
		data.AddBool("active", activeState.value);
		return data;
	}

	public override void LoadFromData(StructureData data) {
		itemFilter.InitializeValue(data.ItemForProperty("itemFilter"));
		if (data.HasProperty("active")) {
			activeState.InitializeValue(data.BoolProperty("active"));
		}
		base.LoadFromData(data);
	}

	public override void ReceiveValue(float valueToProcess) {
		activeState.ChangeValue(valueToProcess > 0);
	}
}
