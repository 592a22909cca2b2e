using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Vector2 {
		public Vector2(float x, float y) { }
		public static float Distance(Vector2 a, Vector2 b) { return default; }
		public static bool operator !=(Vector2 lhs, Vector2 rhs) { return default; }
		public static bool operator ==(Vector2 lhs, Vector2 rhs) { return default; }
		public float x;
		public float y;
		public static Vector2 zero { get; }
	}
}
