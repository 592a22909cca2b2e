/*
 * Self-destructs after more than 30 units of accumulated game time, counted with TimeManager's
 * game-time delta.
 */
using UnityEngine;

public class Resource : MonoBehaviour
{
    public ResourceType type;
    private float timeAlive;

    void Start () {

    }

    // Update is called once per frame
    void Update () {
        timeAlive += TimeManager.deltaGameTime;
        if (timeAlive > 30) {
            Destroy (gameObject);
        }
    }
}
