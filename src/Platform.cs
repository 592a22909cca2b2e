using UnityEngine;

/// <summary>
/// The platform layer StartupManager places at launch; the standalone build adds nothing to it.
/// </summary>
public class Platform : MonoBehaviour {
}
