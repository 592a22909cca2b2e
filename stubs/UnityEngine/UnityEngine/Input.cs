using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		public static bool GetKey(KeyCode key) { return default; }
		public static bool GetKeyDown(KeyCode key) { return default; }
		public static bool GetKeyUp(KeyCode key) { return default; }
		public static bool GetMouseButton(int button) { return default; }
		public static bool GetMouseButtonDown(int button) { return default; }
		public static bool GetMouseButtonUp(int button) { return default; }
		public static Vector3 mousePosition { get; }
	}
}
