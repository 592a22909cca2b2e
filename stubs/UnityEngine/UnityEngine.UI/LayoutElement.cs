// Stand-in for Unity's UI LayoutElement: holds the layout sizes; no layout is computed.
namespace UnityEngine.UI {
	public class LayoutElement : Behaviour {
		public float minHeight;
		public float preferredWidth;
	}
}
