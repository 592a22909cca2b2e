// Stand-in for InControl's BindingListenOptions: how an action set listens for a new binding.
namespace InControl {
	public class BindingListenOptions {
		// Not checked: the game allows shared keys.
		public bool AllowDuplicateBindingsPerSet;
		public bool IncludeMouseButtons;
		// 0 means no limit; otherwise the oldest bindings make way for a new one.
		public uint MaxAllowedBindings;
		public System.Func<PlayerAction, BindingSource, bool> OnBindingFound;
		public System.Action<PlayerAction, BindingSource> OnBindingAdded;
	}
}
