// Stand-in for Unity's engine: GameObject, with its components and active state.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefabAsset;
		internal bool active = true;
		Transform t;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) {
			this.name = name;
			t = new Transform();
			t.gameObject = this;
			this.components.Add(t);
			PlayerLoop.objects.Add(this);
			foreach (Type type in components) AddComponent(type);
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept here and used as a shift count, so 33 masks like 1; Unity accepts only 0
		/// to 31 and logs an error otherwise.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return active; } }

		// False for prefab assets: they are not in the scene.
		public bool activeInHierarchy {
			get {
				for (Transform p = t; p != null; p = p.parent) {
					if (!p.gameObject.active || p.gameObject.isPrefabAsset) return false;
				}
				return true;
			}
		}

		// Active as far as component searches go; a prefab asset's root counts as active.
		internal bool activeForSearch {
			get {
				for (Transform p = t; p != null; p = p.parent) {
					if (p.gameObject.isPrefabAsset) return true;
					if (!p.gameObject.active) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (activeInHierarchy != was) PlayerLoop.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			if (type == typeof(Transform)) return t;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			if (c is Transform rect) {
				rect.TakeOver(t);
				components[0] = rect;
				t = rect;
				return rect;
			}
			components.Add(c);
			if (c is MonoBehaviour b) {
				PlayerLoop.Register(b);
				if (activeInHierarchy) PlayerLoop.Wake(b);
			}
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) if (c is T found && !c.destroyed) return found;
			return default;
		}
		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in components) if (c is T item && !c.destroyed) found.Add(item);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) {
			List<T> found = new List<T>();
			Collect(found, includeInactive, true);
			return found.Count > 0 ? found[0] : default;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> found = new List<T>();
			Collect(found, includeInactive, false);
			return found.ToArray();
		}

		public T GetComponentInParent<T>() {
			for (Transform p = t; p != null; p = p.parent) {
				if (!p.gameObject.activeForSearch) continue;
				T found = p.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default;
		}

		// Depth first, this object first, as Unity searches.
		bool Collect<T>(List<T> found, bool includeInactive, bool firstOnly) {
			if (!includeInactive && !activeForSearch) return false;
			foreach (Component c in components) {
				if (c is T item && !c.destroyed) {
					found.Add(item);
					if (firstOnly) return true;
				}
			}
			foreach (Transform child in t.children) {
				if (child.gameObject.Collect(found, includeInactive, firstOnly) && firstOnly) return true;
			}
			return false;
		}
	}
}
