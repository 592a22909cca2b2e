/*
 * Instantiates spawnedPrefab at this object's position, unrotated, once per interval of frame
 * time.
 */
using UnityEngine;

public class ResourceSpawner : MonoBehaviour
{
    public float interval = 1f;
    public GameObject spawnedPrefab;
    private float spawnCountdown;

    private void Update () {
        // The countdown starts at zero, so the first spawn happens on the first frame.
        spawnCountdown -= Time.deltaTime;
        if (spawnCountdown <= 0f) {
            Spawn ();
            // Adding the interval, rather than resetting, keeps any overshoot so timing does not
            // drift; at most one spawn happens per frame.
            spawnCountdown += interval;
        }
    }

    private void Spawn () {
        Object.Instantiate (spawnedPrefab, transform.position, Quaternion.identity);
    }
}
