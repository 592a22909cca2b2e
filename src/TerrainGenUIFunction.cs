/*
 * Shows one row of the function tree in TerrainGenMenu's category pane: either a Back entry, or a
 * function's name and icon indented by its depth in the displayed tree. The row keeps its function
 * so the menu can open that function's parameters or find the row again after navigating back.
 */
using Beam.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Beam;

public class TerrainGenUIFunction : ListItem
{
	public TerrainGenFunction displayedFunction;

	public LayoutElement expanderRegion;
	public Button expansionButton;

	public bool isBackButton;

	public bool isExpanded;
	public int functionDepth;

	public void LoadFunction(TerrainGenFunction function, int depth)
	{
		displayedFunction = function;
		functionDepth = depth;
		ReloadDisplay();
	}

	public void LoadBackButton()
	{
		isBackButton = true;
		ReloadDisplay();
	}

	public void OnExpansionArrowClicked()
	{
		if(isExpanded)
		{
			Collapse();
		}else
		{
			Expand();
		}
	}

	public void Collapse()
	{
		isExpanded = false;
	}

	public void Expand()
	{
		isExpanded = true;
	}

	public override void ReloadDisplay()
	{
		base.ReloadDisplay();
		// A Back row hides its indent region entirely. Function rows keep the expansion button
		// only for stacks, and rows that are neither stacks nor noise show no icon.
		if(isBackButton)
		{
			buttonText.text = TextDisplay.Text("Back");
			iconImage.sprite = IconManager.Instance.backButton;

			expanderRegion.gameObject.SetActive(false);
		}else if(null != displayedFunction)
		{
			buttonText.text = displayedFunction.displayName;

			if(displayedFunction is TerrainGenFunctionStack)
			{
				iconImage.sprite = IconManager.Instance.terrainGenStack;
			}else if(displayedFunction is TerrainGenFunctionNoise)
			{
				iconImage.sprite = IconManager.Instance.terrainGenNoise;
				expansionButton.gameObject.SetActive(false);
			} else {
				iconImage.enabled = false;
				expansionButton.gameObject.SetActive(false);
			}

			// Indentation grows by 20 units per level, so a function at depth 2 is pushed right by
			// 40.
			expanderRegion.preferredWidth = 20f * functionDepth;
		}
	}
}
