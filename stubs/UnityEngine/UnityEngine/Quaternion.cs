using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Quaternion {
		public Quaternion(float x, float y, float z, float w) { }
		public static Quaternion Euler(float x, float y, float z) { return default; }
		public static Quaternion Euler(Vector3 euler) { return default; }
		public static Quaternion LookRotation(Vector3 forward) { return default; }
		public static Quaternion identity { get; }
		public static Vector3 operator *(Quaternion rotation, Vector3 point) { return default; }
		public float w;
		public float x;
		public float y;
		public float z;
	}
}
