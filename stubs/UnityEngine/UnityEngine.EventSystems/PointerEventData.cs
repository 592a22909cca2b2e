// Stand-in for Unity's PointerEventData: the pointer event passed to UI handlers.
namespace UnityEngine.EventSystems {
	public class PointerEventData {
	}
}
