/// <summary>
/// Overlay on a belt or chute: while active, items matching the filter leave in the facing
/// direction only and all others never do (AutoMover.TryAddNextAutoNode). A positive logic signal
/// activates it.
/// </summary>
public class Sorter : LogicStructure {
	public PropertyItem<bool> activeState;
	public PropertyItem<ItemType> itemFilter;

	protected override void Awake() {
		base.Awake();
		itemFilter = new PropertyItem<ItemType>();
		activeState = new PropertyItem<bool>();
		// A new sorter starts active; a save without the "active" key keeps this default.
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
