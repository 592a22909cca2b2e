using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		public System.Collections.IEnumerator GetEnumerator() { return default; }
		public Vector3 InverseTransformPoint(Vector3 position) { return default; }
		public void LookAt(Transform target) { }
		public void LookAt(Vector3 worldPosition) { }
		public void Rotate(Vector3 eulers, Space relativeTo) { }
		public void SetAsFirstSibling() { }
		public void SetParent(Transform parent) { }
		public void SetParent(Transform parent, bool worldPositionStays) { }
		public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { }
		public Vector3 forward { get; set; }
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 localScale { get; set; }
		public Transform parent { get; set; }
		public Vector3 position { get; set; }
		public Vector3 right { get; set; }
		public Quaternion rotation { get; set; }
		public Vector3 up { get; set; }
	}
}
