using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		public T GetComponent<T>() { return default; }
		public T GetComponentInParent<T>() { return default; }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return default; }
		public GameObject gameObject { get; }
		public Transform transform { get; }
	}
}
