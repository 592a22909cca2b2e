// Stand-in for Unity's UnityEngine.Events: UI events with listeners added in code, and the listeners the editor
// wired (target and method name kept as data, so that Instantiate points them at the copies).
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	class PersistentCall {
		public Object target;
		public string methodName;

		public void Invoke(object[] args) {
			if (target == null) return;
			// The first instance method of that name taking no more parameters than the event
			// passes is called, whatever its parameter types, where Unity picks the method by the
			// argument types saved with the listener.
			foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (m.Name == methodName && m.GetParameters().Length <= args.Length) {
					// The listener's own exception goes on up, as from a listener added in code.
					try {
						m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
					} catch (TargetInvocationException e) {
						ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
					return;
				}
			}
		}
	}

	public class UnityEvent {
		List<UnityAction> listeners = new List<UnityAction>();
		List<PersistentCall> persistentCalls = new List<PersistentCall>();

		internal void AddPersistentListener(Object target, string methodName) { persistentCalls.Add(new PersistentCall { target = target, methodName = methodName }); }

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		public void Invoke() {
			foreach (PersistentCall call in persistentCalls.ToArray()) {
				call.Invoke(new object[0]);
			}
			foreach (UnityAction call in listeners.ToArray()) {
				call();
			}
		}
	}

	public class UnityEvent<T0> {
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		List<PersistentCall> persistentCalls = new List<PersistentCall>();

		internal void AddPersistentListener(Object target, string methodName) { persistentCalls.Add(new PersistentCall { target = target, methodName = methodName }); }

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		public void Invoke(T0 arg0) {
			foreach (PersistentCall call in persistentCalls.ToArray()) {
				call.Invoke(new object[] { arg0 });
			}
			foreach (UnityAction<T0> call in listeners.ToArray()) {
				call(arg0);
			}
		}
	}
}
