/*
 * Drives a two-pane editor for a tree of terrain generation functions: the category pane lists the
 * function being viewed and, indented below it, every function nested inside it, and the list pane
 * shows editable parameters for whichever row is selected. displayedFunctionStack records the
 * navigation path from the root stack held by BlockManager, and its last entry is what
 * DisplayFunction draws. PushToFunction descends into a function, BackFromCurrent pops one level
 * and reselects the row just left, and Refresh redraws the current top. Parameter rows receive
 * closures that write straight back into the selected function object.
 */
using Beam.Events;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Beam;

public class TerrainGenMenu : MenuCategoryListPanel
{
	/// <summary>
	/// Navigation path, root first. It is created lazily in Show, so PushToFunction and
	/// BackFromCurrent expect Show to have run.
	/// </summary>
	public List<TerrainGenFunction> displayedFunctionStack;
	public Button backButton;

	public TerrainGenMenu() : base()
	{
	}

	public override void Show()
	{
		Debug.Log("Show terrain gen");
		// An existing path is kept across repeated Show calls, so reopening the menu keeps the
		// current position.
		if(displayedFunctionStack == null)
		{
			displayedFunctionStack = new List<TerrainGenFunction>();
		}
		base.Show();
	}

	public void Refresh()
	{
		// A missing or empty path falls back to the root view. Otherwise the top entry is redrawn,
		// which picks up functions added since the last draw.
		if(displayedFunctionStack == null || displayedFunctionStack.Count == 0)
		{
			ShowRoot();
		}
		else
		{
			DisplayFunction(displayedFunctionStack[displayedFunctionStack.Count - 1]);
		}

	}

	/// <summary>
	/// The function is appended before drawing, so it becomes the top entry that Refresh and
	/// BackFromCurrent read.
	/// </summary>
	public void PushToFunction(TerrainGenFunction rootFunction)
	{
		displayedFunctionStack.Add(rootFunction);
		Debug.Log("Push function. new stack: " + displayedFunctionStack.Count);

		DisplayFunction(rootFunction);
	}

	public void DisplayFunction(TerrainGenFunction rootFunction)
	{
		// Both panes are cleared, so the parameter rows of any previously selected function
		// disappear until a category row is selected again.
		ClearCategoryItems();
		ClearListItems();
		// Only non-root views get a Back row. It is requested first so that it sits above the
		// viewed function.
		if(rootFunction != BlockManager.Instance.terrainGenStack)
		{
			TerrainGenUIFunction backButton = GetCategoryItem() as TerrainGenUIFunction;
			backButton.LoadBackButton();
		}
		TerrainGenUIFunction rootCategoryItem = GetCategoryItem() as TerrainGenUIFunction;

		// The viewed function is drawn at depth 0 even when it is nested deep in the tree, and its
		// children start at depth 1.
		rootCategoryItem.LoadFunction(rootFunction, 0);

		if(rootFunction is TerrainGenFunctionStack)
		{
			TerrainGenFunctionStack rootStack = (TerrainGenFunctionStack)rootFunction;
			AppendCategoriesFromRoot(rootStack, 1);
			rootCategoryItem.iconImage.sprite = IconManager.Instance.terrainGenStack;
		}
	}

	public void AppendCategoriesFromRoot(TerrainGenFunctionStack rootStack, int depth)
	{
		// Walks the tree depth first in pre-order, with each nested stack's children following it
		// one level deeper. For a root holding Noise and a Stack that holds Constant, the rows
		// come out as root 0, Noise 1, Stack 1, Constant 2.
		for(int f = 0; f < rootStack.functions.Count; f++)
		{
			TerrainGenFunction currentFunction = rootStack.functions[f];
			TerrainGenUIFunction item = GetCategoryItem() as TerrainGenUIFunction;

			item.LoadFunction(currentFunction, depth);
		
			if(currentFunction is TerrainGenFunctionStack)
			{
				TerrainGenFunctionStack nextStack = (TerrainGenFunctionStack)currentFunction;
				AppendCategoriesFromRoot(nextStack, depth+1);
			}
		}
	}

	public void ShowRoot()
	{
		// Show runs first so the path list exists before it is cleared. The root is then pushed,
		// leaving a path of exactly one entry.
		Show();
		displayedFunctionStack.Clear();
		PushToFunction(BlockManager.Instance.terrainGenStack);
	}

	public TerrainGenUIParameter GetParameterItem()
	{
		return GetListItem() as TerrainGenUIParameter;
	}

	/// <summary>
	/// Rebuilds only the list pane. Name, Bypass, Mask and Blend are offered for every function,
	/// followed by rows specific to the concrete type. Each setter closure captures the function
	/// object, so edits take effect on it directly.
	/// </summary>
	public void DisplayParametersForFunction(TerrainGenFunction nextFunction)
	{
		ClearListItems();

		GetParameterItem().LoadString("Name", nextFunction.displayName, (string value) => {
			nextFunction.displayName = value;
		});
				
		GetParameterItem().LoadBool("Bypass", nextFunction.bypass, (bool value) => {
			nextFunction.bypass = value;
		});

		// Mask is a function slot. Pressing it navigates into an existing mask, or, when the slot
		// is empty, lets the user pick a type that AddMask creates.
		GetParameterItem().LoadFunction("Mask", nextFunction.inputMask, nextFunction.AddMask);
		
		GetParameterItem().LoadEnumeration<TerrainGenBlend>("Blend", nextFunction.blend, (TerrainGenBlend value) => {
			nextFunction.blend = value;
		});

		if(nextFunction is TerrainGenFunctionNoise)
		{
			TerrainGenFunctionNoise noiseFunction = (TerrainGenFunctionNoise)nextFunction;

			// These bounds only limit the slider, and TerrainGenUIParameter also derives the
			// slider precision from them.
			GetParameterItem().LoadFloat("H Scale", noiseFunction.scaleH, 1f, 200f, (float value) => {
				noiseFunction.scaleH = value;
			});
			GetParameterItem().LoadFloat("V Scale", noiseFunction.scaleV, -25f, 25f, (float value) => {
				noiseFunction.scaleV = value;
			});

			GetParameterItem().LoadFloat("Knee Angle", noiseFunction.kneeAngle, -1f, 1f, (float value) => {
				noiseFunction.kneeAngle = value;
			});
			GetParameterItem().LoadFloat("Knee Pos", noiseFunction.kneePos, -1f, 1f, (float value) => {
				noiseFunction.kneePos = value;
			});
			GetParameterItem().LoadFloat("Knee Size", noiseFunction.kneeSize, 0f, 1f, (float value) => {
				noiseFunction.kneeSize = value;
			});
			GetParameterItem().LoadFloat("Ridge", noiseFunction.ridge, 0f, 1f, (float value) => {
				noiseFunction.ridge = value;
			});
			GetParameterItem().LoadFloat("Low Compression", noiseFunction.lowCompression, 0f, 1f, (float value) => {
				noiseFunction.lowCompression = value;
			});
			GetParameterItem().LoadFloat("High Compression", noiseFunction.highCompression, 0f, 1f, (float value) => {
				noiseFunction.highCompression = value;
			});

			GetParameterItem().LoadFloat("Local Low Cutoff", noiseFunction.cutoffLow, 0f, 1f, (float value) => {
				noiseFunction.cutoffLow = value;
			});
			GetParameterItem().LoadFloat("Local High Cutoff", noiseFunction.cutoffHigh, 0f, 1f, (float value) => {
				noiseFunction.cutoffHigh = value;
			});

			GetParameterItem().LoadFloat("Anchor", noiseFunction.localOffset, -1f, 1f, (float value) => {
				noiseFunction.localOffset = value;
			});
			GetParameterItem().LoadFloat("World Offset", noiseFunction.globalOffset, -20f, 20f, (float value) => {
				noiseFunction.globalOffset = value;
			});
			GetParameterItem().LoadFloat("Global Low Cutoff", noiseFunction.globalCutoffLow, -50f, 50f, (float value) => {
				noiseFunction.globalCutoffLow = value;
			});
			GetParameterItem().LoadFloat("Global High Cutoff", noiseFunction.globalCutoffHigh, -50f, 50f, (float value) => {
				noiseFunction.globalCutoffHigh = value;
			});

		} else if(nextFunction is TerrainGenFunctionConstant)
		{
			TerrainGenFunctionConstant constantFuction = (TerrainGenFunctionConstant)nextFunction;
				
			GetParameterItem().LoadFloat("Constant", constantFuction.constantValue, -100f, 100f, (float value) => {
				constantFuction.constantValue = value;
			});
		} else if(nextFunction is TerrainGenFunctionScale)
		{
			TerrainGenFunctionScale scaleFunction = (TerrainGenFunctionScale)nextFunction;

			GetParameterItem().LoadFloat("In Min", scaleFunction.inMin, -100f, 100f, (float value) => {
				scaleFunction.inMin = value;
			});
			GetParameterItem().LoadFloat("In Max", scaleFunction.inMax, -100f, 100f, (float value) => {
				scaleFunction.inMax = value;
			});
			GetParameterItem().LoadFloat("Out Min", scaleFunction.outMin, -100f, 100f, (float value) => {
				scaleFunction.outMin = value;
			});
			GetParameterItem().LoadFloat("Out Max", scaleFunction.outMax, -100f, 100f, (float value) => {
				scaleFunction.outMax = value;
			});
		} else if(nextFunction is TerrainGenFunctionComparator)
		{
			TerrainGenFunctionComparator operatorFunction = (TerrainGenFunctionComparator)nextFunction;

			GetParameterItem().LoadEnumeration<MathOperator>("Operator", operatorFunction.mathOperator, (MathOperator value) => {
				operatorFunction.mathOperator = value;
			});


			GetParameterItem().LoadBool("Use Function", operatorFunction.isFunctionCompare, (bool value) => {
				operatorFunction.isFunctionCompare = value;
			});
			// The operand row is chosen when the list is built, so changing Use Function shows the
			// other kind of operand only after the parameters are displayed again.
			if(operatorFunction.isFunctionCompare)
			{
				GetParameterItem().LoadFunction("Operand", operatorFunction.compareFunction, operatorFunction.AddComparatorFunction);
			} else 
			{
				GetParameterItem().LoadFloat("Operand", operatorFunction.compareValue, -100f, 100f, (float value) => {
					operatorFunction.compareValue = value;
				});
			} 

		} else if(nextFunction is TerrainGenFunctionStack)
		{
			TerrainGenFunctionStack stack = (TerrainGenFunctionStack)nextFunction;

			// A stack gains children through this Add button, which refreshes the view instead of
			// navigating into the new function.
			GetParameterItem().LoadButton("Add", stack.AddStackFunction);
		}
			

	}

	public void AddStringParameter()
	{
	}

	public void BackFromCurrent()
	{
		Debug.Log("Attempted back on stack: " + displayedFunctionStack.Count);

		if(displayedFunctionStack.Count < 1)
		{
			Debug.LogWarning("Can't go back from root");
		} else 
		{
			// The popped function is kept so that its row can be found again in the redrawn parent
			// view.
			TerrainGenFunction lastDisplayedFunction = displayedFunctionStack[displayedFunctionStack.Count - 1];
			displayedFunctionStack.RemoveAt(displayedFunctionStack.Count - 1);
			Debug.Log("back from function. new stack: " + displayedFunctionStack.Count);

			// Redraws the new top, then selects the row showing the function just closed so its
			// parameters come back into view. The row is matched by reference equality.
			DisplayFunction(displayedFunctionStack[displayedFunctionStack.Count - 1]);

			//Find the category item that was the sub function just closed.
			foreach(ListButton item in categoryItems)
			{
				TerrainGenUIFunction tgItem = (TerrainGenUIFunction)item;
				if(tgItem.displayedFunction == lastDisplayedFunction)
				{
					OnSelectedCategory(item);
				}
			}
		}
	}

	public void OnBackPressed()
	{
		// Leaves the editor for the create game menu, regardless of how deep the function path is.
		Menu.Instance.createGameMenu.Show();
	}

	/// <summary>
	/// Base handling runs first. A Back row then pops the path, while any other row fills the list
	/// pane with that function's parameters.
	/// </summary>
	public override void OnSelectedCategory(ListButton selectedItem)
	{
		base.OnSelectedCategory(selectedItem);

		TerrainGenUIFunction cItem = (TerrainGenUIFunction)selectedItem;
		if(cItem.isBackButton)
		{
			BackFromCurrent();
		}else
		{
			DisplayParametersForFunction(cItem.displayedFunction);
		}
	}



	public override void Hide()
	{
		// Parameter rows are cleared before the base hide, but the navigation path is left intact
		// for the next Show.
		ClearListItems();
		base.Hide();
	}
	public override MenuClassification IsModal()
	{
		return MenuClassification.ModalPermanent;
	}
	}
