/*
 * Converts a RecipeInstance ScriptableObject to and from a plain form that XmlSerializer can
 * write. The constructor copies fields out, and ToScriptableObject builds a fresh instance from
 * them.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A saved production cycle: the recipe with the exact inputs and outputs it was started with,
/// and its progress.
/// </summary>
public class RecipeInstanceData {
	/// <summary>
	/// These short names are the XML attribute names, so changing them changes the saved format.
	/// </summary>
	[XmlAttribute("t")]
	public RecipeType type;
	[XmlAttribute("c")]
	public RecipeCategory category;
	[XmlAttribute("p")]
	public float progress;

	public List<ItemCount> inputs;
	public List<ItemCount> outputs;

	public RecipeInstanceData() {
	}

	public RecipeInstanceData(RecipeInstance recipeInstance) {
		type = recipeInstance.type;
		category = recipeInstance.category;
		progress = recipeInstance.progress;
		// New lists are made here, so later changes to the running instance's lists do not alter
		// this record.
		inputs = new List<ItemCount>(recipeInstance.inputs);
		outputs = new List<ItemCount>(recipeInstance.outputs);
	}

	public RecipeInstance ToScriptableObject() {
		RecipeInstance instance = ScriptableObject.CreateInstance<RecipeInstance>();
		instance.type = type;
		instance.category = category;
		instance.progress = progress;
		instance.inputs = new List<ItemCount>();
		instance.outputs = new List<ItemCount>();
		// The instance always gets its own lists, which stay empty where a saved list was null.
		if (null != inputs) {
			instance.inputs.AddRange(inputs);
		}
		if (null != outputs) {
			instance.outputs.AddRange(outputs);
		}
		return instance;
	}
}
