// Stand-in for InControl's PlayerTwoAxisAction: X and Y, each positive minus negative action.
using UnityEngine;

namespace InControl {
	public class PlayerTwoAxisAction {
		PlayerAction negativeXAction, positiveXAction, negativeYAction, positiveYAction;

		internal PlayerTwoAxisAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction) {
			this.negativeXAction = negativeXAction;
			this.positiveXAction = positiveXAction;
			this.negativeYAction = negativeYAction;
			this.positiveYAction = positiveYAction;
		}

		/// <summary>
		/// Unlike InControl, these are raw differences with no dead zones or smoothing.
		/// </summary>
		public float X { get { return positiveXAction.Value - negativeXAction.Value; } }
		public float Y { get { return positiveYAction.Value - negativeYAction.Value; } }
		public Vector2 Value { get { return new Vector2(X, Y); } }
	}
}
