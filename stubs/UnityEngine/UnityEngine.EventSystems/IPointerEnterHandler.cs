// Stand-in for Unity's IPointerEnterHandler: called as the pointer enters the object (EventSystem.Hover).
namespace UnityEngine.EventSystems {
	public interface IPointerEnterHandler {
		void OnPointerEnter(PointerEventData eventData);
	}
}
