/*
 * Fills its steam value with game time, unless inactive or full, before base production.
 */
using UnityEngine;

public class SteamPowerPlant : Building {

	protected override void IncrementProduction() {
		if (isInactive)
			return;

		if (progressValueSteam.IsFull())
			return;

		progressValueSteam.currentValue += TimeManager.deltaGameTime;
		base.IncrementProduction();
	}
}
