using System.Collections.Generic;

/// <summary>
/// Per-type structure metadata as written to the game definition file.
/// </summary>
public class StructureDef {
	public StructureType type;
	public List<int> internalAnchorPoints;

	public StructureDef() {
	}

	public StructureDef(StructureType type, ScriptableStructureDef scriptableDef) {
		this.type = type;
		internalAnchorPoints = Data.AnchorsForPattern(scriptableDef.anchorPattern);
	}
}
