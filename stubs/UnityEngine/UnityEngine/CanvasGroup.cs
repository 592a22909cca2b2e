// Stand-in for Unity's engine: CanvasGroup, holding the alpha that fades a UI group; nothing is drawn.
namespace UnityEngine {
	public class CanvasGroup : Behaviour {
		public float alpha = 1f;
	}
}
