using UnityEngine;
using Xunit;

public class BehaviorTargetTests {
	[Fact]
	public void TargetTakesItsInventoryAndFreesOnlyItsOwnIdOnRemoval() {
		new GameObject().AddComponent<TargetManager>();
		GameObject go = new GameObject();
		Inventory inventory = go.AddComponent<Inventory>();
		BehaviorTarget target = go.AddComponent<BehaviorTarget>();
		Assert.Same(inventory, target.inventory);
		Assert.Equal(0, target.inventory.totalItemCount);

		// A successor registered under the same ID keeps it when the old target goes.
		TargetManager.Add(target, 5);
		BehaviorTarget successor = new GameObject().AddComponent<BehaviorTarget>();
		TargetManager.Add(successor, 5);
		BehaviorTarget removed = null;
		target.onRemovedDelegate += t => removed = t;
		target.RemoveFromGame(false);
		Assert.Same(target, removed);
		Assert.True(target.isBeingRemoved);
		Assert.Same(successor, TargetManager.Get(5));

		successor.RemoveFromGame(false);
		Assert.Null(TargetManager.Get(5));
	}
}
