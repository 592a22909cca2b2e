// Stand-in for Unity's EventSystem: `current` is set when it is enabled. The stand-in's mouse is over the UI
// only while UiCommands.Press or Slide works a control, or once UiCommands.Hover has put the pointer on a UI
// object (pointer-enter on it, pointer-exit on the one before) until the mouse moves.
namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour {
		public static EventSystem current { get; set; }
		internal static bool isPressingUi;
		GameObject hovered;

		void OnEnable() { current = this; }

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
