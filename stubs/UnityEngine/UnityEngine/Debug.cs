using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Debug {
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void Log(object message) { }
		public static void LogError(object message) { }
		public static void LogWarning(object message) { }
	}
}
