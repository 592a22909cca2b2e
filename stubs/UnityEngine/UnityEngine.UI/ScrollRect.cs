// Stand-in for Unity's UI ScrollRect: nothing scrolls; the list's items are all reachable.
namespace UnityEngine.UI {
	public class ScrollRect : Behaviour {
	}
}
