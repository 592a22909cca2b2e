/*
 * Singleton whose transform becomes the parent of road objects; AddRoad needs Awake to have run.
 */
using UnityEngine;

public class RoadNetwork : MonoBehaviour
{
    private static RoadNetwork instance;
    public static RoadNetwork Instance { get { return instance; } }

    private void Awake () {
        instance = this;
    }

    public static void AddRoad (GameObject obj) {
        obj.transform.parent = instance.transform;
    }
}
