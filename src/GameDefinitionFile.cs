using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameDefinitionFile {
	public static GameDefinitionFile ReadFromPath(string text) { return default; }
	public void WriteToPath(string text) { }
	public List<StructureDef> structureDefinitions;
	public string test;
}
