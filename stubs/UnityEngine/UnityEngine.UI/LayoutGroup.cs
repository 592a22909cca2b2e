// Stand-in for Unity's UI LayoutGroup: a marker for the object whose children form a list or
// grid; no layout is computed.
namespace UnityEngine.UI {
	public abstract class LayoutGroup : Behaviour {
	}
}
