// Stand-in for Unity's UI Toggle: setting isOn to a new value raises onValueChanged, as in Unity.
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Toggle : Behaviour {
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
		public bool interactable = true;
		bool on;

		public bool isOn {
			get { return on; }
			set {
				if (on == value) {
					return;
				}
				on = value;
				onValueChanged.Invoke(on);
			}
		}
	}
}
