// Stand-in for Unity's engine: the Transform hierarchy (local and world position, rotation, scale, sibling order).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space {
		World = 0,
		Self = 1,
	}

	public class Transform : Component {
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Vector3 position {
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		internal Vector3 lossyScale {
			get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}
		public Vector3 right {
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}
		public Vector3 up {
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		internal Vector3 TransformPoint(Vector3 point) {
			Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position) {
			if (parentTransform != null) position = parentTransform.InverseTransformPoint(position);
			return Unscale(Quaternion.Inverse(localRot) * (position - localPos));
		}

		// Directions with scale, as Unity's TransformVector / InverseTransformVector.
		internal Vector3 TransformVector(Vector3 vector) {
			Vector3 v = localRot * Vector3.Scale(localScl, vector);
			return parentTransform == null ? v : parentTransform.TransformVector(v);
		}
		internal Vector3 InverseTransformVector(Vector3 vector) {
			if (parentTransform != null) vector = parentTransform.InverseTransformVector(vector);
			return Unscale(Quaternion.Inverse(localRot) * vector);
		}

		Vector3 Unscale(Vector3 v) {
			return new Vector3(v.x / localScl.x, v.y / localScl.y, v.z / localScl.z);
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays) {
			if (parent == parentTransform) return;
			for (Transform p = parent; p != null; p = p.parentTransform) if (p == this) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentTransform != null) parentTransform.RemoveChild(this);
			parentTransform = parent;
			if (parent != null) parent.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				localScl = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			bool nowActive = gameObject.activeInHierarchy;
			if (nowActive != wasActive) PlayerLoop.ActiveChanged(gameObject, nowActive);
		}

		public void SetPositionAndRotation(Vector3 position, Quaternion rotation) {
			this.position = position;
			this.rotation = rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) {
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, Vector3.up);
		}

		public void Rotate(Vector3 eulers, Space relativeTo) {
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRot = localRot * q;
			else rotation = q * rotation;
		}

		public void SetAsFirstSibling() {
			// On a root transform this stub does nothing, unlike Unity, which moves a root object
			// to the top of its scene's root order.
			if (parentTransform == null) return;
			parentTransform.RemoveChild(this);
			parentTransform.children.Insert(0, this);
		}

		// By reference: a destroyed child compares equal to any other destroyed object.
		internal void RemoveChild(Transform child) { children.RemoveAll(c => ReferenceEquals(c, child)); }

		// Over a copy of the child list, so children may be moved or destroyed meanwhile.
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// A RectTransform added to a GameObject replaces its plain Transform.
		internal void TakeOver(Transform old) {
			localPos = old.localPos;
			localRot = old.localRot;
			localScl = old.localScl;
			parentTransform = old.parentTransform;
			if (parentTransform != null) parentTransform.children[parentTransform.children.FindIndex(c => ReferenceEquals(c, old))] = this;
			children.AddRange(old.children);
			foreach (Transform child in children) child.parentTransform = this;
			old.destroyed = true;
		}

		internal void CopyPose(Transform from) {
			localPos = from.localPos;
			localRot = from.localRot;
			localScl = from.localScl;
		}
	}

	public class RectTransform : Transform {
		/// <summary>
		/// In this stub anchoredPosition is stored on its own and never moves localPosition, unlike
		/// Unity, where setting either one changes the other.
		/// </summary>
		public Vector2 anchoredPosition { get; set; }
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
	}
}
