using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl {
	public abstract class PlayerActionSet {
		protected PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction) { return default; }
		protected PlayerAction CreatePlayerAction(string name) { return default; }
		protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction) { return default; }
		public BindingListenOptions ListenOptions { get; set; }
		public void Load(string data) { }
		public void Reset() { }
		public string Save() { return default; }
	}
}
