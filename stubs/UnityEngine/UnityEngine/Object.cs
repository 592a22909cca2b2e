using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public static void Destroy(Object obj) { }
		public static T[] FindObjectsOfType<T>() where T : Object { return default; }
		public static T Instantiate<T>(T original) where T : Object { return default; }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return default; }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return default; }
		public HideFlags hideFlags { get; set; }
		public string name { get; set; }
		public static implicit operator bool(Object exists) { return default; }
	}
}
