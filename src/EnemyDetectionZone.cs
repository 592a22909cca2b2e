using UnityEngine;

/// <summary>
/// Both Unity callbacks are empty, so attaching this adds no per-frame work.
/// </summary>
public class EnemyDetectionZone : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
