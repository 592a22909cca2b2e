// Stand-in for Unity's EventSystem: `current` is set when it is enabled. The stand-in's mouse is over the UI
// only while UiCommands.Press or Slide works a control, or once UiCommands.Hover has put the pointer on a UI
// object (pointer-enter on it, pointer-exit on the one before) until the mouse moves. Escape or a mouse click
// ends the focused input field's editing, as Unity's input module does.
using UnityEngine.UI;

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour {
		public static EventSystem current { get; set; }
		internal static bool isPressingUi;
		GameObject hovered;

		void OnEnable() { current = this; }

		void Update() {
			InputField field = InputField.focused;
			if (field != null && field.isFocused && (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))) {
				field.EndEdit();
			}
		}

		public bool IsPointerOverGameObject() { return isPressingUi || hovered != null && hovered.activeInHierarchy; }
		public bool IsPointerOverGameObject(int pointerId) { return IsPointerOverGameObject(); }

		// Null takes the pointer off the UI.
		internal void Hover(GameObject target) {
			PointerEventData data = new PointerEventData();
			if (hovered != null) {
				foreach (IPointerExitHandler h in hovered.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
			}
			hovered = target;
			if (target != null) {
				foreach (IPointerEnterHandler h in target.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
			}
		}
	}
}
