// Stand-in for Unity's IPointerExitHandler: called as the pointer leaves the object (EventSystem.Hover).
namespace UnityEngine.EventSystems {
	public interface IPointerExitHandler {
		void OnPointerExit(PointerEventData eventData);
	}
}
