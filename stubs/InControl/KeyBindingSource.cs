// Stand-in for InControl's KeyBindingSource: a key, or a combination held together
// (e.g. LeftShift + Key1), read through UnityEngine.Input.
using System;
using System.Linq;
using UnityEngine;

namespace InControl {
	public class KeyBindingSource : BindingSource {
		Key[] keys;

		public KeyBindingSource(params Key[] keys) { this.keys = keys; }

		public override string Name { get { return string.Join(" + ", keys.Select(k => k.ToString().Replace("Key", ""))); } }

		public override float GetValue(InputDevice inputDevice) { return keys.All(k => Test(k, IsHeld)) ? 1f : 0f; }

		internal override bool GetLastState() { return keys.All(k => Test(k, WasHeld)); }

		internal override string Save() { return "Key:" + string.Join("+", keys); }

		// The first key pressed this frame, for listening.
		internal static KeyBindingSource Listen() {
			foreach (Key key in Enum.GetValues(typeof(Key))) {
				if (Test(key, Input.GetKeyDown)) {
					return new KeyBindingSource(key);
				}
			}
			return null;
		}

		// A key pressed and released within one frame counts as held in that frame.
		static bool IsHeld(KeyCode code) { return Input.GetKey(code) || Input.GetKeyDown(code); }
		static bool WasHeld(KeyCode code) { return !Input.GetKeyDown(code) && (Input.GetKey(code) || Input.GetKeyUp(code)); }

		// Key1..Key8 are Unity's Alpha1..Alpha8; every other key has the KeyCode of the same name, letter case aside.
		static bool Test(Key key, Func<KeyCode, bool> test) {
			string name = key.ToString();
			KeyCode code;
			return Enum.TryParse(name.StartsWith("Key") ? "Alpha" + name.Substring(3) : name, true, out code) && test(code);
		}
	}
}
