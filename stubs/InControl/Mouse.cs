// Stand-in for InControl's Mouse: the mouse controls the game binds.
namespace InControl {
	public enum Mouse {
		LeftButton,
		MiddleButton,
		NegativeScrollWheel,
		PositiveScrollWheel,
		RightButton,
	}
}
