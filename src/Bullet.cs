/*
 * Destroys its own GameObject once it has existed over five seconds.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	float timeAlive = 0;

	void Update() {
		timeAlive += Time.deltaTime;
		if (timeAlive > 5)
			Destroy (gameObject);
	}
}
