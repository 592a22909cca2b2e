/// <summary>
/// Equivalence layers numbered 0 to 4, with None first.
/// </summary>
public enum StructureEquivalenceLayer : int
{
	None = 0,
	WorkerPaths = 1,
	ConveyorBelts = 2,
	Overlays = 3,
	Scaffolds = 4
}
