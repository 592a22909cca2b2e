/*
 * Wraps a single TerrainGenBlend value in a ScriptableObject so it can be saved and referenced as
 * an asset; unlike the structure and song assets, it has no asset-menu attribute.
 */
using UnityEngine;

public class ScriptableTerrainGenBlend : ScriptableObject
{
    public TerrainGenBlend Value;
}
