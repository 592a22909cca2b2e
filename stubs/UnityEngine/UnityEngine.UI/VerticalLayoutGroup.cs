// Stand-in for Unity's UI VerticalLayoutGroup: no layout is computed.
namespace UnityEngine.UI {
	public class VerticalLayoutGroup : LayoutGroup {
	}
}
