using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecipeInstanceData {
	public RecipeInstanceData(RecipeInstance recipeInstance) { }
	public RecipeInstance ToScriptableObject() { return default; }
	public RecipeType type;
}
