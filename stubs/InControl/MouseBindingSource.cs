// Stand-in for InControl's MouseBindingSource: a mouse button or a scroll direction, read through
// UnityEngine.Input.
using System;
using UnityEngine;

namespace InControl {
	public class MouseBindingSource : BindingSource {
		Mouse control;

		public MouseBindingSource(Mouse mouseControl) { control = mouseControl; }

		public override string Name { get { return control.ToString(); } }

		public override float GetValue(InputDevice inputDevice) {
			if (control == Mouse.PositiveScrollWheel) {
				return Math.Max(0f, Scroll());
			}
			if (control == Mouse.NegativeScrollWheel) {
				return Math.Max(0f, -Scroll());
			}
			int b = Button();
			return Input.GetMouseButton(b) || Input.GetMouseButtonDown(b) ? 1f : 0f;
		}

		// A scroll step counts as a fresh press in each frame it scrolls.
		internal override bool GetLastState() {
			if (control == Mouse.PositiveScrollWheel || control == Mouse.NegativeScrollWheel) {
				return false;
			}
			int b = Button();
			return !Input.GetMouseButtonDown(b) && (Input.GetMouseButton(b) || Input.GetMouseButtonUp(b));
		}

		internal override string Save() { return "Mouse:" + control; }

		// The first mouse button pressed this frame, for listening.
		internal static MouseBindingSource Listen() {
			foreach (Mouse control in new[] { Mouse.LeftButton, Mouse.RightButton, Mouse.MiddleButton }) {
				MouseBindingSource source = new MouseBindingSource(control);
				if (Input.GetMouseButtonDown(source.Button())) {
					return source;
				}
			}
			return null;
		}

		int Button() { return control == Mouse.LeftButton ? 0 : control == Mouse.RightButton ? 1 : 2; }

		static float Scroll() { return Input.mouseScrollDelta.y; }
	}
}
