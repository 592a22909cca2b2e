// Stand-in for InControl's PlayerAction: a named action with its bindings. Its state is read
// from the stand-in's Input each time it is asked, so it always holds for the current frame.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace InControl {
	public class PlayerAction {
		public string Name { get; private set; }
		public ReadOnlyCollection<BindingSource> Bindings { get; private set; }
		PlayerActionSet owner;
		List<BindingSource> defaultBindings = new List<BindingSource>();
		List<BindingSource> bindings = new List<BindingSource>();

		internal PlayerAction(string name, PlayerActionSet owner) {
			Name = name;
			this.owner = owner;
			Bindings = bindings.AsReadOnly();
		}

		public bool IsPressed { get { return bindings.Any(b => b.GetState(null)); } }
		public bool WasPressed { get { return IsPressed && !bindings.Any(b => b.GetLastState()); } }
		public bool WasReleased { get { return !IsPressed && bindings.Any(b => b.GetLastState()); } }
		public float Value { get { return bindings.Select(b => b.GetValue(null)).DefaultIfEmpty(0f).Max(); } }

		public void AddDefaultBinding(params Key[] keys) { AddDefaultBinding(new KeyBindingSource(keys)); }
		public void AddDefaultBinding(Mouse control) { AddDefaultBinding(new MouseBindingSource(control)); }

		void AddDefaultBinding(BindingSource binding) {
			if (!defaultBindings.Contains(binding)) {
				defaultBindings.Add(binding);
			}
			if (!HasBinding(binding)) {
				bindings.Add(binding);
			}
		}

		public bool HasBinding(BindingSource binding) { return bindings.Contains(binding); }

		public void ResetBindings() { SetBindings(defaultBindings); }

		internal void SetBindings(IEnumerable<BindingSource> sources) {
			List<BindingSource> list = sources.ToList();
			bindings.Clear();
			bindings.AddRange(list);
		}

		// A binding found by listening; with a limit, the oldest bindings make way for it.
		internal void AddListenedBinding(BindingSource binding, uint maxAllowed) {
			bindings.Remove(binding);
			while (maxAllowed > 0 && bindings.Count >= maxAllowed) {
				bindings.RemoveAt(0);
			}
			bindings.Add(binding);
		}

		public bool IsListeningForBinding { get { return owner.listenWithAction == this; } }
		public void ListenForBinding() { owner.StartListening(this); }

		public void StopListeningForBinding() {
			if (IsListeningForBinding) {
				owner.listenWithAction = null;
			}
		}
	}
}
