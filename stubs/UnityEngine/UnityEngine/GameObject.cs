using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class GameObject : Object {
		public T AddComponent<T>() where T : Component { return default; }
		public T GetComponent<T>() { return default; }
		public T GetComponentInChildren<T>() { return default; }
		public void SetActive(bool value) { }
		public bool activeInHierarchy { get; }
		public GameObject gameObject { get; }
		public int layer { get; set; }
		public Transform transform { get; }
	}
}
