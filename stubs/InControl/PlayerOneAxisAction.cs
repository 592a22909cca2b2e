// Stand-in for InControl's PlayerOneAxisAction: positive minus negative action, -1..1.
namespace InControl {
	public class PlayerOneAxisAction {
		PlayerAction negativeAction, positiveAction;

		internal PlayerOneAxisAction(PlayerAction negativeAction, PlayerAction positiveAction) {
			this.negativeAction = negativeAction;
			this.positiveAction = positiveAction;
		}

		/// <summary>
		/// Unlike InControl, no dead zone or smoothing applies.
		/// </summary>
		public float Value { get { return positiveAction.Value - negativeAction.Value; } }
	}
}
