/*
 * Creates terrain chunk containers from saved per-column terrain records. Each record's position
 * string is parsed, records that fail to parse are logged and skipped, and columns on chunk-border
 * coordinates are ignored. A chunk is created only for coordinates that have none yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackwardsCompatibility
{
    public static void InitTerrainContainersFromHeightmap(List<TerrainSaveData> terrainColumns)
    {
        TerrainManager tMan = TerrainManager.Instance;
        BlockManager bloMan = BlockManager.Instance;

        for(int i = 0; i < terrainColumns.Count; i++)
        {
            TerrainSaveData tdat = terrainColumns[i];
            GridPos pos = new GridPos();
            if(!PositionData.ReadPosition(tdat.positionString, out pos))
            {
                Debug.LogError("Could not deserialize terrain at " + tdat.positionString);
                continue;
            }
            //Check for chunk debris
            if(pos.x % TerrainManager.terrainSize == 0
                || pos.z % TerrainManager.terrainSize == 0)
                continue;

            Coord chunkCoord = TerrainManager.ChunkCoordForPos(pos);
            // This lookup keeps one chunk from being created twice when many columns fall inside
            // it.
            if(tMan.TerrainForCoord(chunkCoord) == null)
            {
                TerrainManager.Instance.Create(chunkCoord, true);
            }
        }
    }
}
