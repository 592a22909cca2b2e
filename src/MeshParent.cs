/// <summary>
/// Holder of a generated mesh; MeshTester only declares one.
/// </summary>
public class MeshParent {
}
