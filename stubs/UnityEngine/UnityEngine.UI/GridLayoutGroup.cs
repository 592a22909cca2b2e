// Stand-in for Unity's UI GridLayoutGroup: no layout is computed.
namespace UnityEngine.UI {
	public class GridLayoutGroup : LayoutGroup {
	}
}
