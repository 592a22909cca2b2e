// Stand-in for Unity's IPointerExitHandler: the stand-in's pointer never hovers UI, so it is not called.
namespace UnityEngine.EventSystems {
	public interface IPointerExitHandler {
		void OnPointerExit(PointerEventData eventData);
	}
}
