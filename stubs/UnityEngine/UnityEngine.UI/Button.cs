// Stand-in for Unity's UI Button: onClick is raised when the Player presses it (UiCommands.Press).
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Button : Behaviour {
		public UnityEvent onClick = new UnityEvent();
		public bool interactable = true;
	}
}
