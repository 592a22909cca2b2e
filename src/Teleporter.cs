/*
 * Consumes four purified elements in equal amounts to advance a recipe and spins three rotators
 * faster as that recipe progresses. Each element's pillar glows according to its stored amount.
 * Finishing a craft notifies the game manager of a completed teleportation.
 */
using UnityEngine;

public class Teleporter : Building {
	public float rotationSpeed;

	public Transform outerRotator;
	public Transform midRotator;
	public Transform innerRotator;

	public MeshRenderer firePillar;
	public MeshRenderer airPillar;
	public MeshRenderer waterPillar;
	public MeshRenderer earthPillar;

	protected override void Update () {
		base.Update ();

		// Emission saturates at a stored value of 0.1, because the amount is scaled by 10.
		firePillar.material.SetColor ("_EmissionColor", Color.Lerp (Color.black, ColorManager.elementFireColor, progressValueFire.currentValue * 10));
		waterPillar.material.SetColor ("_EmissionColor", Color.Lerp (Color.black, ColorManager.elementWaterColor, progressValueWater.currentValue * 10));
		earthPillar.material.SetColor ("_EmissionColor", Color.Lerp (Color.black, ColorManager.elementEarthColor, progressValueEarth.currentValue * 10));
		airPillar.material.SetColor ("_EmissionColor", Color.Lerp (Color.black, ColorManager.elementAirColor, progressValueAir.currentValue * 10));
	}

	/// <summary>
	/// Creates one progress value per element, which Update and IncrementProduction read.
	/// </summary>
	public override void OnCreatedFromCursor(BuildingType createdType) {
		base.OnCreatedFromCursor (createdType);

		CreateProgressValueForElement (ItemType.PurifiedFire);
		CreateProgressValueForElement (ItemType.PurifiedWater);
		CreateProgressValueForElement (ItemType.PurifiedEarth);
		CreateProgressValueForElement (ItemType.PurifiedAir);
	}

	protected override void IncrementProduction() {
		float theoreticalConsumption = TimeManager.deltaGameTime * 0.2f;
		// The scarcest element limits all four. With 0.2 per game second allowed and one element
		// nearly empty, only what that element holds is drawn from each.
		float consumption = Mathf.Min (theoreticalConsumption, progressValueFire.currentValue, progressValueWater.currentValue, progressValueEarth.currentValue, progressValueAir.currentValue);

        float progressMultiplier;
        if (consumption > 0) {
			progressValueFire.ModifyValue (-consumption);
			progressValueWater.ModifyValue (-consumption);
			progressValueEarth.ModifyValue (-consumption);
			progressValueAir.ModifyValue (-consumption);
            // Ratio of actual to allowed draw. At full supply, progress rises by 0.0166 per game
            // second, about 60 seconds to reach 1. When game time is 0, consumption is 0 and this
            // division is never reached.
            progressMultiplier = consumption / theoreticalConsumption;
			currentlyProducingRecipe.progress += TimeManager.deltaGameTime * progressMultiplier * 0.0166f;
		}
        else if (currentlyProducingRecipe.progress > 0){
			// Without supply, progress decays at 0.1 per game second and stops at 0.
			currentlyProducingRecipe.progress -= TimeManager.deltaGameTime * 0.1f;
            if (currentlyProducingRecipe.progress < 0)
                currentlyProducingRecipe.progress = 0;
        }

        // The turn per call is proportional to progress; at 0.5 the rotators turn 500 degrees per
        // game second.
        var actualRotationSpeed = currentlyProducingRecipe.progress * 1000f * TimeManager.deltaGameTime;

        outerRotator.Rotate (new Vector3 (0, actualRotationSpeed, 0), Space.Self);
		midRotator.Rotate (new Vector3 (actualRotationSpeed, 0, 0), Space.Self);
		innerRotator.Rotate (new Vector3 (actualRotationSpeed, 0, actualRotationSpeed), Space.Self);
	}

	public override void OnCrafted(RecipeInstance craftedRecipe) {
		base.OnCrafted (craftedRecipe);
		GameManager.Instance.OnCompletedTeleportation ();
	}
}
