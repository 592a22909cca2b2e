// Stand-in for Unity's UI Text: holds the label's state; nothing is drawn.
namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		public Color color = Color.white;
		public TextAnchor alignment;
	}
}
