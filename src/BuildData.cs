/*
 * Asset type that stores one platform type per build entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BuildData", menuName = "BuildData", order = 1)]
public class BuildData : ScriptableObject {
    public PlatformType platformType;
}
