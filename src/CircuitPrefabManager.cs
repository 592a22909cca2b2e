/*
 * Holds editor-assigned prefabs and materials for building the circuit, reachable through a static
 * Instance; pipes use it to spawn flow indicators.
 */
using UnityEngine;

public class CircuitPrefabManager : MonoBehaviour {

    private static CircuitPrefabManager instance;

    public GameObject emptyBlockPrefab;
    public GameObject producerPrefab;
    public GameObject consumerPrefab;
    public GameObject pipePrefab;
    public GameObject highlightPrefab;
    public GameObject junctionPrefab;
    public GameObject agentPrefab;

    public GameObject flowIndicatorPrefab;

    public GameObject node;
    public GameObject receptor;
    public GameObject outlet;
    public GameObject targetIndicator;

    public Material consumerMaterial;
    public Material producerMaterial;

    public static CircuitPrefabManager Instance {
        get {
            return instance;
        }
    }

    // Use this for initialization
    void Awake () {
        // Instance is only set here, so it is null until this object has awoken, and a later
        // instance replaces the earlier one.
        instance = this;
    }
    
}
