// Stand-in for Unity's engine: Instantiate. Copies a GameObject with its children and components; each copied
// component is a new object whose serialized fields are copied, references into the copied hierarchy pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	internal static class Cloner {
		internal static T Instantiate<T>(T original, Transform parent, bool posed, Vector3 position, Quaternion rotation) where T : Object {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return (T)asset;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = Shell(source, map);
			root.name = source.name + "(Clone)";
			root.active = false;
			foreach (KeyValuePair<object, object> pair in map) {
				if (pair.Key is Component from) {
					CopyFields(from, pair.Value, map, 0);
					if (from is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
				}
			}
			if (parent != null) {
				root.transform.SetParent(parent, false);
			} else if (!posed) {
				position = source.transform.position;
				rotation = source.transform.rotation;
				posed = true;
			}
			if (posed) root.transform.SetPositionAndRotation(position, rotation);
			// A prefab asset gives an active copy; a scene object's copy keeps its active state.
			root.SetActive(source.isPrefabAsset || source.activeSelf);
			return original is GameObject ? (T)(Object)root : (T)map[original];
		}

		static GameObject Shell(GameObject source, Dictionary<object, object> map) {
			GameObject copy = new GameObject(source.name);
			copy.layer = source.layer;
			copy.hideFlags = source.hideFlags;
			copy.active = source.active;
			map[source] = copy;
			if (source.transform.GetType() != typeof(Transform)) copy.AddComponent(source.transform.GetType());
			copy.transform.CopyPose(source.transform);
			map[source.transform] = copy.transform;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = copy;
				copy.components.Add(n);
				if (n is MonoBehaviour b) PlayerLoop.Register(b);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children) {
				if (child.destroyed) continue;
				Transform t = Shell(child.gameObject, map).transform;
				t.parentTransform = copy.transform;
				copy.transform.children.Add(t);
			}
			return copy;
		}

		// Fields of a game type: public or [SerializeField], not [NonSerialized], static or readonly, of a kind Unity
		// serializes. Fields of the engine's own types (namespace UnityEngine...) are all copied where they can be.
		sealed class CopiedField {
			internal FieldInfo field;
			internal bool engine;
		}

		static readonly Dictionary<Type, List<CopiedField>> fieldCache = new Dictionary<Type, List<CopiedField>>();

		static bool IsEngine(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

		static List<CopiedField> FieldsOf(Type type) {
			if (fieldCache.TryGetValue(type, out List<CopiedField> fields)) return fields;
			fields = new List<CopiedField>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(ScriptableObject); t = t.BaseType) {
				bool engine = IsEngine(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engine && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))) continue;
					fields.Add(new CopiedField { field = f, engine = engine });
				}
			}
			fieldCache[type] = fields;
			return fields;
		}

		static bool Serializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
			if (IsList(t)) return Element(t.GetGenericArguments()[0]);
			if (IsEngine(t)) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
			return SerializableClass(t);
		}

		static bool Element(Type t) { return !t.IsArray && !IsList(t) && Serializable(t); }
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool SerializableClass(Type t) {
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !t.IsPrimitive
				&& (t.Namespace == null || !t.Namespace.StartsWith("System")) && !typeof(Delegate).IsAssignableFrom(t);
		}

		internal static void CopyFields(object from, object to, Dictionary<object, object> map, int depth) {
			foreach (CopiedField f in FieldsOf(from.GetType())) {
				if (TryCopy(f.field.GetValue(from), map, depth, f.engine, out object value)) f.field.SetValue(to, value);
			}
		}

		// False where the value is not copied: the new object keeps what its constructor gave it.
		static bool TryCopy(object value, Dictionary<object, object> map, int depth, bool engine, out object copy) {
			copy = value;
			// A null field stays null in the copy; Unity's cloning gives a script's null list,
			// array or [Serializable] class field a new empty one instead.
			if (value == null || value is string) return true;
			if (value is Object o) {
				if (map.TryGetValue(o, out object mapped)) copy = mapped;
				return true;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum) return true;
			if (depth > 10) return false;
			if (value is Array array) {
				Type element = t.GetElementType();
				if (array.Rank > 1) {
					copy = array.Clone();
					return element.IsPrimitive;
				}
				Array a = Array.CreateInstance(element, array.Length);
				for (int i = 0; i < array.Length; i++) {
					if (!TryCopy(array.GetValue(i), map, depth + 1, engine, out object item)) return false;
					a.SetValue(item, i);
				}
				copy = a;
				return true;
			}
			if (IsList(t)) {
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object entry in (IList)value) {
					if (!TryCopy(entry, map, depth + 1, engine, out object item)) return false;
					list.Add(item);
				}
				copy = list;
				return true;
			}
			if (t.IsValueType && IsEngine(t)) return true;
			if (!SerializableClass(t) && !(engine && IsEngine(t) && !typeof(Delegate).IsAssignableFrom(t))) return false;
			object fresh;
			if (t.IsValueType) fresh = Activator.CreateInstance(t);
			else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) fresh = Activator.CreateInstance(t, true);
			else fresh = RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(value, fresh, map, depth + 1);
			copy = fresh;
			return true;
		}
	}
}
