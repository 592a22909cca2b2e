// Stand-in for Unity's EventSystem: `current` is set when it is enabled. The stand-in's mouse is
// never over the UI; only a click through UiCommands.Press counts as pointing at it.
namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour {
		public static EventSystem current { get; set; }
		internal static bool isPressingUi;

		void OnEnable() { current = this; }

		public bool IsPointerOverGameObject() { return isPressingUi; }
		public bool IsPointerOverGameObject(int pointerId) { return isPressingUi; }
	}
}
