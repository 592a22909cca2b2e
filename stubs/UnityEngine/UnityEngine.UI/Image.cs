// Stand-in for Unity's UI Image: holds the image's state; nothing is drawn.
namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = Color.white;
		public float fillAmount = 1f;
		public Type type;

		public enum Type { Simple, Sliced, Tiled, Filled }
	}
}
