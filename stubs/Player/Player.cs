// Stand-in for Unity's player: the program's entry point.
public static class Player {
	public static int Main(string[] args) { return 0; }
}
