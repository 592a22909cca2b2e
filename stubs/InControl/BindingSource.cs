// Stand-in for InControl's BindingSource: a key or mouse control bound to an action, read from
// the stand-in's Input. Two sources are equal when they name the same control.
using System;

namespace InControl {
	public abstract class BindingSource : InputControlSource, IEquatable<BindingSource> {
		public abstract string Name { get; }
		public abstract float GetValue(InputDevice inputDevice);
		public bool GetState(InputDevice inputDevice) { return GetValue(inputDevice) > 0f; }
		// Whether the control was held in the previous frame.
		internal abstract bool GetLastState();
		// The text form kept by PlayerActionSet.Save, e.g. "Key:LeftShift+Key1" or "Mouse:LeftButton".
		internal abstract string Save();

		internal static BindingSource Load(string data) {
			string[] parts = data.Split(':');
			if (parts.Length == 2 && parts[0] == "Key") {
				string[] names = parts[1].Split('+');
				Key[] keys = new Key[names.Length];
				for (int i = 0; i < names.Length; i++) {
					if (!Enum.TryParse(names[i], out keys[i])) {
						return null;
					}
				}
				return new KeyBindingSource(keys);
			}
			Mouse control;
			if (parts.Length == 2 && parts[0] == "Mouse" && Enum.TryParse(parts[1], out control)) {
				return new MouseBindingSource(control);
			}
			return null;
		}

		public bool Equals(BindingSource other) { return !ReferenceEquals(other, null) && Save() == other.Save(); }
		public override bool Equals(object obj) { return Equals(obj as BindingSource); }
		public override int GetHashCode() { return Save().GetHashCode(); }
		public static bool operator ==(BindingSource a, BindingSource b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
		public static bool operator !=(BindingSource a, BindingSource b) { return !(a == b); }
	}
}
