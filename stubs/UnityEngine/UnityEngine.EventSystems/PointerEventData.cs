// Stand-in for Unity's BaseEventData and PointerEventData: the pointer event passed to UI handlers.
namespace UnityEngine.EventSystems {
	public class BaseEventData {
	}

	public class PointerEventData : BaseEventData {
	}
}
