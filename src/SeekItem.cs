/// <summary>
/// A default behaviour that fetches an item for the agent's own use, such as food: a worker eats
/// what it picks up, and seeks food while it is below full.
/// </summary>
public class SeekItem : PickUpItem {
	public SeekItem() {
		type = BehaviorType.SeekItem;
		category = BehaviorCategory.Default;
		title = "Seek";
	}

	public override bool ShouldBeCurrent() {
		if (!base.ShouldBeCurrent()) {
			return false;
		}
		Person person = itemAgent as Person;
		return null == person || person.food < person.maxFood;
	}

	// The nearest source to wherever the agent stands.
	protected override TargetData CalcTarget() {
		startPosition = itemAgent.occupiedNode.position;
		return base.CalcTarget();
	}

	protected override void OnPickedUp() {
		Person person = itemAgent as Person;
		if (null != person) {
			person.TryEatFood();
		}
	}
}
