/*
 * Snapshot of a Recipe as its own ScriptableObject, carrying a progress value that starts at zero;
 * ToString prints type, inputs, outputs and progress for logging.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RecipeInstance : ScriptableObject
{
	public RecipeType type;
	public RecipeCategory category;
	public List<ItemCount> inputs;
	public List<ItemCount> outputs;
	public float progress;

    public static RecipeInstance Create (Recipe r) {
		RecipeInstance instance = ScriptableObject.CreateInstance<RecipeInstance> ();
		instance.type = r.type;
		instance.category = r.category;
		instance.inputs = new List<ItemCount>();
		instance.outputs = new List<ItemCount>();
		// The lists are new and filled from the recipe's cached lists, so adding or removing
		// entries here leaves the recipe's own lists unchanged.
		instance.inputs.AddRange (r.cachedInput);
		instance.outputs.AddRange (r.cachedOutput);
		instance.progress = 0;

		return instance;
	}

	public override string ToString()
	{
		return string.Format ("Rec: {0} {1} {2} {3}", type, Data.PrintedList<ItemCount>(inputs), Data.PrintedList<ItemCount>(outputs), progress);
	}
}
