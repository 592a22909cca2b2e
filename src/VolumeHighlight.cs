using UnityEngine;

/// <summary>
/// A pooled box the tile highlights place and scale around a building.
/// </summary>
public class VolumeHighlight : MonoBehaviour {
}
