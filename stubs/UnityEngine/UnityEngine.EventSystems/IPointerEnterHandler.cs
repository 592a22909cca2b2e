// Stand-in for Unity's IPointerEnterHandler: the stand-in's pointer never hovers UI, so it is not called.
namespace UnityEngine.EventSystems {
	public interface IPointerEnterHandler {
		void OnPointerEnter(PointerEventData eventData);
	}
}
