// Stand-in for the player's pointer and keyboard on Unity's UI: the input-script commands
// `press NAME`, `type TEXT` and `screen`.
public static class UiCommands {
	public static void Press(string name) { }
	public static void Type(string text) { }
	public static void Screen() { }
}
