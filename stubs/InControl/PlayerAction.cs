using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl {
	public class PlayerAction {
		public void AddDefaultBinding(params Key[] keys) { }
		public void AddDefaultBinding(Mouse control) { }
		public System.Collections.ObjectModel.ReadOnlyCollection<BindingSource> Bindings { get; }
		public bool HasBinding(BindingSource binding) { return default; }
		public bool IsListeningForBinding { get; }
		public void ListenForBinding() { }
		public string Name { get; }
		public void ResetBindings() { }
		public void StopListeningForBinding() { }
	}
}
