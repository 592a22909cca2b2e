/// <summary>
/// Overlay on a rail next to a building, facing it. An active stop halts passing rail carts, which
/// unload into the building (In), load from it (Out) or both (InOut). A positive logic signal
/// activates it.
/// </summary>
public class RailStop : LogicStructure {
	public PropertyItem<AccessType> accessType;
	public PropertyItem<bool> activeState;

	protected override void Awake() {
		base.Awake();
		accessType = new PropertyItem<AccessType>();
		activeState = new PropertyItem<bool>();
		activeState.InitializeValue(true);
	}

	public void ConfigureAccess(AccessType accessType) {
		this.accessType.ChangeValue(accessType);
	}

	/// <summary>
	/// A rail laid in auto path mode next to a building's input or output gets a stop of that kind,
	/// unless its block already holds an overlay.
	/// </summary>
	public static void EvaluateAutoRailStop(GridPos createPos) {
		Block b = BlockManager.Instance.GetBlock(createPos);
		if (null == b || null != b.overlayStructure) {
			return;
		}
		int dir;
		AccessType access = BlockManager.Instance.DefaultAccessForPos(StructureType.Rail, createPos, out dir);
		if (access == AccessType.InOut) {
			return;
		}
		RailStop rs = (RailStop)BlockManager.Instance.CreateStructure(StructureType.RailStop, createPos, dir, true);
		rs.ConfigureAccess(access);
	}

	public Building LinkedBuilding() {
		return BlockManager.Instance.TryGetBuilding(block.Position.Offset(facingDir), true);
	}

	public override StructureData GetData() {
		StructureData data = base.GetData();
		data.AddProperty("access", accessType.value.ToString());
		data.AddBool("active", activeState.value);
		return data;
	}

	public override void LoadFromData(StructureData data) {
		accessType.TryInitEnumFromProperty(data.GetProperty("access"));
		if (data.HasProperty("active")) {
			activeState.InitializeValue(data.BoolProperty("active"));
		}
		base.LoadFromData(data);
	}

	public override void ReceiveValue(float valueToProcess) {
		activeState.ChangeValue(valueToProcess > 0);
	}
}
