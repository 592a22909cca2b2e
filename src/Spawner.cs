using UnityEngine;

/// <summary>
/// Calls TrySpawn once every interval of unpaused game time; subclasses decide what appears.
/// </summary>
public class Spawner : MonoBehaviour {
	public float interval = 1f;
	float spawnCountdown;

	protected virtual void Update() {
		if (TimeManager.isPaused) {
			return;
		}
		spawnCountdown -= TimeManager.deltaGameTime;
		if (spawnCountdown <= 0f) {
			spawnCountdown += interval;
			TrySpawn();
		}
	}

	protected virtual void TrySpawn() {
	}
}
