// Stand-in for InControl's PlayerActionSet: creates the actions, listens for new bindings and
// saves the bindings as plain text, one line per action: "Name=Key:LeftShift+Key1,Mouse:LeftButton".
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl {
	public abstract class PlayerActionSet {
		public BindingListenOptions ListenOptions { get; set; } = new BindingListenOptions();
		internal PlayerAction listenWithAction;
		public bool IsListeningForBinding { get { return listenWithAction != null; } }
		List<PlayerAction> actions = new List<PlayerAction>();
		BindingListener listener;

		protected PlayerAction CreatePlayerAction(string name) {
			PlayerAction action = new PlayerAction(name, this);
			actions.Add(action);
			return action;
		}

		protected PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction) {
			return new PlayerOneAxisAction(negativeAction, positiveAction);
		}

		protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction) {
			return new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
		}

		public void Reset() {
			foreach (PlayerAction action in actions) {
				action.ResetBindings();
			}
		}

		public string Save() {
			return string.Concat(actions.Select(a => a.Name + "=" + string.Join(",", a.Bindings.Select(b => b.Save())) + "\n"));
		}

		// Actions missing from the data keep their bindings; unreadable bindings are skipped.
		public void Load(string data) {
			// Unlike InControl, whose Load reads the base64 string its own Save writes, this reads
			// only the text lines that this Save writes.
			foreach (string line in data.Split('\n')) {
				int eq = line.IndexOf('=');
				PlayerAction action = eq < 0 ? null : actions.Find(a => a.Name == line.Substring(0, eq));
				if (action != null) {
					string[] sources = line.Substring(eq + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					action.SetBindings(sources.Select(BindingSource.Load).Where(b => b != null));
				}
			}
		}

		// The listening is polled every frame by a hidden object, as InControl's manager does.
		internal void StartListening(PlayerAction action) {
			listenWithAction = action;
			if (listener == null) {
				GameObject go = new GameObject();
				go.name = "InControl binding listener";
				listener = go.AddComponent<BindingListener>();
				listener.set = this;
			}
		}

		internal void UpdateListening() {
			PlayerAction action = listenWithAction;
			if (action == null) {
				return;
			}
			BindingSource found = KeyBindingSource.Listen();
			if (found == null && ListenOptions.IncludeMouseButtons) {
				found = MouseBindingSource.Listen();
			}
			if (found == null || (ListenOptions.OnBindingFound != null && !ListenOptions.OnBindingFound(action, found))) {
				return;
			}
			action.StopListeningForBinding();
			action.AddListenedBinding(found, ListenOptions.MaxAllowedBindings);
			if (ListenOptions.OnBindingAdded != null) {
				ListenOptions.OnBindingAdded(action, found);
			}
		}
	}

	class BindingListener : MonoBehaviour {
		internal PlayerActionSet set;

		void Update() { set.UpdateListening(); }
	}
}
