/*
 * Shows a floating purchase button for one terrain reveal trigger. Each frame it follows the
 * trigger on screen; it displays the price of the next chunk, and a click charges the player and
 * reveals the trigger.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Beam;

public class TerrainPurchasePanel : ListButton
{
	public TerrainRevealTrigger parentTrigger;
	public RectTransform rectTransform;
	public CostGrid costGrid;

	public void Update()
	{
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if(null == parentTrigger)
			return;

		// Places the button one world unit above the trigger, converted to screen space.
		rectTransform.localPosition = Menu.GetScreenPosition(parentTrigger.transform.position + Vector3.up);
	}

	public void UpdateAffordability()
	{
		costGrid.UpdatePlayerAffordability();
	}

	public void InitializeTrigger(TerrainRevealTrigger trigger)
	{
		costGrid.Clear();
		this.parentTrigger = trigger;
		// The price depends on how many chunks have been bought so far and is read only here.
		// UpdateAffordability does not reload it.
		ItemList cost = Data.CostForTerrainPurchase(TerrainManager.Instance.chunksPurchased);

		costGrid.LoadPlayerCost(cost);
		
		costGrid.UpdatePlayerAffordability();

		UpdatePosition();
	}

	public override void OnClick()
	{
		if(!GameManager.CanPlayerAfford(costGrid.displayedCost))
		{
			Menu.ShowTimedMessage("Can't Afford!");
			return;
		}

		GameManager.Instance.SubtractFromShared(costGrid.displayedCost);

		if(null != this.parentTrigger)
		{
			TerrainManager.Instance.chunksPurchased++;
			this.parentTrigger.Reveal();
		}
	}
}
