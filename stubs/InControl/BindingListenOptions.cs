using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl {
	public class BindingListenOptions {
		public bool AllowDuplicateBindingsPerSet;
		public bool IncludeMouseButtons;
		public uint MaxAllowedBindings;
		public System.Action<PlayerAction, BindingSource> OnBindingAdded;
		public System.Func<PlayerAction, BindingSource, bool> OnBindingFound;
	}
}
