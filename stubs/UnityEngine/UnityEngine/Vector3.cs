using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Vector3 {
		public Vector3(float x, float y, float z) { }
		public static float Distance(Vector3 a, Vector3 b) { return default; }
		public static float Dot(Vector3 lhs, Vector3 rhs) { return default; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return default; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return default; }
		public static float SqrMagnitude(Vector3 vector) { return default; }
		public float magnitude { get; }
		public Vector3 normalized { get { return default; } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return default; }
		public static Vector3 operator *(Vector3 a, float d) { return default; }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return default; }
		public float sqrMagnitude { get; }
		public float this[int index] { get { return 0; } set { } }
		public static Vector3 up { get; }
		public float x;
		public float y;
		public float z;
		public static Vector3 zero { get; }
	}
}
