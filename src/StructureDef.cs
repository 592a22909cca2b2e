using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StructureDef {
	public StructureDef(StructureType type, ScriptableStructureDef scriptableDef) { }
	public StructureDef() { }
	public List<int> internalAnchorPoints;
	public StructureType type;
}
