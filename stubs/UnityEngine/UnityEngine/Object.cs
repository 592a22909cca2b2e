// Stand-in for Unity's engine: the base of every engine object. A destroyed object compares equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum HideFlags {
		None = 0,
		HideInHierarchy = 1,
	}

	public class Object {
		string objectName = "";
		internal bool destroyed;

		public HideFlags hideFlags { get; set; }

		public string name {
			get { return this is Component c ? c.gameObject.objectName : objectName; }
			set { if (this is Component c) c.gameObject.objectName = value; else objectName = value; }
		}

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public static bool operator ==(Object x, Object y) {
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

		public static T Instantiate<T>(T original) where T : Object {
			return Cloner.Instantiate(original, null, false, default, default);
		}
		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			return Cloner.Instantiate(original, parent, false, default, default);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return Cloner.Instantiate(original, null, true, position, rotation);
		}

		// Removed at the end of the frame.
		public static void Destroy(Object obj) {
			if (!IsNull(obj)) PlayerLoop.destroyQueue.Add(obj);
		}

		public static void DestroyImmediate(Object obj) {
			if (IsNull(obj)) return;
			if (obj is GameObject go) PlayerLoop.DestroyGameObject(go);
			else if (obj is Component c) PlayerLoop.DestroyComponent(c);
			else obj.destroyed = true;
		}

		public static T FindObjectOfType<T>() where T : Object {
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		// Components and GameObjects of active scene objects; never prefab assets.
		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			foreach (GameObject go in PlayerLoop.objects) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (go is T t) found.Add(t);
				foreach (Component c in go.components) if (c is T tc) found.Add(tc);
			}
			return found.ToArray();
		}

		// The copy made by Instantiate for an object that is neither a GameObject nor a Component.
		internal virtual Object CloneAsset() {
			Object copy = (Object)Activator.CreateInstance(GetType(), true);
			Cloner.CopyFields(this, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
			return copy;
		}
	}
}
