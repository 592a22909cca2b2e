/*
 * Checks that removing a target from the game frees its ID in the target manager only while that
 * ID still points to it, so a later target registered under the same ID keeps it.
 */
using UnityEngine;
using Xunit;

public class BehaviorTargetTests {
	[Fact]
	public void TargetFreesOnlyItsOwnIdOnRemoval() {
		new GameObject().AddComponent<TargetManager>();
		BehaviorTarget target = new GameObject().AddComponent<BehaviorTarget>();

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

		// With the successor now holding ID 5, its own removal empties that slot.
		successor.RemoveFromGame(false);
		Assert.Null(TargetManager.Get(5));
	}
}
