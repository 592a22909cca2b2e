// Stand-in for Unity's engine: the player loop. Holds the scene's objects and runs the message methods
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), Invoke and coroutines, frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class PlayerLoop {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static Exception lastException;

		internal sealed class Messages {
			internal MethodInfo awake, onEnable, start, update, lateUpdate, onDisable, onDestroy;
		}

		internal sealed class Invocation {
			internal MonoBehaviour owner;
			internal string method;
			internal float time, repeatRate;
		}

		static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();

		// Found by name, private ones included; the most derived declaration wins.
		static MethodInfo Find(Type type, string name) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
					null, Type.EmptyTypes, null);
				if (m != null) return m;
			}
			return null;
		}

		internal static void Register(MonoBehaviour b) {
			Type type = b.GetType();
			if (!messageCache.TryGetValue(type, out Messages m)) {
				m = new Messages {
					awake = Find(type, "Awake"), onEnable = Find(type, "OnEnable"), start = Find(type, "Start"),
					update = Find(type, "Update"), lateUpdate = Find(type, "LateUpdate"),
					onDisable = Find(type, "OnDisable"), onDestroy = Find(type, "OnDestroy"),
				};
				messageCache[type] = m;
			}
			b.messages = m;
			behaviours.Add(b);
		}

		static void Call(MonoBehaviour b, MethodInfo m) {
			if (m == null) return;
			try {
				object result = m.Invoke(b, null);
				// Any message or invoked method that returns an IEnumerator starts as a coroutine
				// here; Unity does this for Start, but reports Awake, Update or LateUpdate
				// returning one as an error and doesn't run it as a coroutine.
				if (result is IEnumerator routine) StartCoroutine(b, routine);
			} catch (TargetInvocationException e) {
				LogException(e.InnerException);
			}
		}

		// As Unity logs an exception thrown by a script; the frame goes on.
		internal static void LogException(Exception e) {
			lastException = e;
			Debug.Write(e.GetType().Name + ": " + e.Message);
			foreach (string frame in (e.StackTrace ?? "").Split('\n')) {
				if (!frame.Contains("System.Reflection.") && !frame.Contains("InvokeStub_")) Debug.Write(frame.TrimEnd());
			}
		}

		internal static void Wake(MonoBehaviour b) {
			if (!b.awoken) {
				b.awoken = true;
				Call(b, b.messages.awake);
			}
			if (b.enabled && !b.onEnableCalled && !b.destroyed && b.gameObject.activeInHierarchy) {
				b.onEnableCalled = true;
				Call(b, b.messages.onEnable);
			}
		}

		static void Sleep(MonoBehaviour b) {
			foreach (Coroutine c in coroutines) if (c.owner == b) c.done = true;
			if (!b.onEnableCalled) return;
			b.onEnableCalled = false;
			Call(b, b.messages.onDisable);
		}

		internal static void ActiveChanged(GameObject go, bool nowActive) {
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour b && !b.destroyed) {
					if (!nowActive) Sleep(b);
					else if (go.activeInHierarchy) Wake(b);
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, nowActive);
			}
		}

		internal static void EnabledChanged(MonoBehaviour b) {
			if (!b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
			if (b.enabled && !b.onEnableCalled) {
				b.onEnableCalled = true;
				Call(b, b.messages.onEnable);
			} else if (!b.enabled && b.onEnableCalled) {
				b.onEnableCalled = false;
				Call(b, b.messages.onDisable);
			}
		}

		internal static void DestroyGameObject(GameObject go) {
			if (go.destroyed) return;
			if (go.activeInHierarchy) ActiveChanged(go, false);
			DestroyTree(go);
			Transform parent = go.transform.parentTransform;
			if (parent != null) parent.RemoveChild(go.transform);
		}

		static void DestroyTree(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour b && b.awoken && !b.destroyed) Call(b, b.messages.onDestroy);
			}
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
		}

		internal static void DestroyComponent(Component c) {
			// A Transform is left in place without a message here; Unity also keeps it, but logs
			// an error saying to destroy the GameObject instead.
			if (c is Transform) return;
			if (c is MonoBehaviour b) {
				Sleep(b);
				if (b.awoken) Call(b, b.messages.onDestroy);
			}
			c.destroyed = true;
			c.gameObject.components.RemoveAll(x => ReferenceEquals(x, c));
		}

		static bool Alive(MonoBehaviour b) {
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		internal static void Frame() {
			Time.Advance();
			MonoBehaviour[] snapshot = behaviours.ToArray();
			foreach (MonoBehaviour b in snapshot) {
				if (!b.started && Alive(b)) {
					b.started = true;
					Call(b, b.messages.start);
				}
			}
			foreach (MonoBehaviour b in snapshot) {
				if (b.messages.update != null && b.started && Alive(b)) Call(b, b.messages.update);
			}
			RunInvokes();
			StepCoroutines(false);
			foreach (MonoBehaviour b in snapshot) {
				if (b.messages.lateUpdate != null && b.started && Alive(b)) Call(b, b.messages.lateUpdate);
			}
			StepCoroutines(true);
			DestroyQueued();
			coroutines.RemoveAll(c => c.done);
			Input.EndFrame();
		}

		// The end of a frame's destruction; the host also runs it after a UI event, which Unity handles inside
		// the frame whose end destroys what the event removed.
		internal static void DestroyQueued() {
			while (destroyQueue.Count > 0) {
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch) Object.DestroyImmediate(o);
			}
			behaviours.RemoveAll(b => b.destroyed);
			objects.RemoveAll(go => go.destroyed);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeatRate) {
			invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay, repeatRate = repeatRate });
		}

		static void RunInvokes() {
			foreach (Invocation i in invokes.ToArray()) {
				if (i.owner.destroyed) {
					invokes.Remove(i);
				} else if (Time.time >= i.time) {
					if (i.repeatRate > 0) i.time += i.repeatRate;
					else invokes.Remove(i);
					// A name that matches no parameterless method is skipped silently here; Unity
					// logs an error that the method couldn't be called.
					Call(i.owner, Find(i.owner.GetType(), i.method));
				}
			}
		}

		// Runs to the first yield at once, as Unity does.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c) {
			try {
				if (!c.routine.MoveNext()) {
					c.done = true;
					return;
				}
			} catch (Exception e) {
				c.done = true;
				LogException(e);
				return;
			}
			c.waitingFor = c.routine.Current;
			c.lastFrame = Time.frameCount;
			if (c.waitingFor is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
		}

		static void StepCoroutines(bool endOfFrame) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) {
					c.done = true;
					continue;
				}
				object w = c.waitingFor;
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame || Time.frameCount <= c.lastFrame) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= c.resumeTime;
				else if (w is Coroutine inner) ready = inner.done;
				else ready = true;
				if (ready) Advance(c);
			}
		}

		// Drops every scene object without messages and restarts time and input (for tests).
		internal static void Reset() {
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			invokes.Clear();
			lastException = null;
			Application.quitRequested = false;
			Time.Reset();
			Input.Reset();
			Random.Reset();
			Debug.Reset();
		}
	}
}
