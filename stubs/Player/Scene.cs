// Stand-in for Unity's scene files: builds the scenes in code. Filled in by a later change.
public static class Scene {
	public static void BuildMain() { }

	public static void BuildCircuit() { CircuitScene.Build(); }
}
