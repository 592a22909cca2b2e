/*
 * Saves a terrain column's grid position and four corner heights as two short XML attributes, then
 * puts them back onto the column that already exists at that position. The constructor that takes
 * a column fills both strings. RestoreTerrain parses the position, reads the comma-separated
 * corners, copies them onto the column, and then rebuilds its metadata and mesh.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Globalization;

public class TerrainSaveData
{
    [XmlAttribute("p")]
    public string positionString;

    [XmlAttribute("c")]
    public string cornerString;

    public TerrainSaveData()
    {
    }

    public TerrainSaveData(TerrainColumn c)
    {
        positionString = PositionData.Write(c.position);
        cornerString = c.DataString();
    }

    public void RestoreTerrain()
    {
        BlockManager bm = BlockManager.Instance;
        GridPos position;
        if (!PositionData.ReadPosition(positionString, out position))
        {
            Debug.LogError("Could not deserialize terrain at " + positionString);
            return;
        }

        float[] cornerInfo = new float[4];
        // With no corner string nothing is restored. Entries that fail to parse stay 0, so
        // "1.5,x,2,3" gives corners 1.5, 0, 2, 3.
        if (cornerString != null)
        {
            string[] split = cornerString.Split(',');
            for (int i = 0; i < split.Length; ++i)
            {
                float value;
                if (float.TryParse(split[i], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    cornerInfo[i] = value;
                }
            }
            TerrainColumn t = BlockManager.Instance.GetTerrain(position);
            // The column must already be loaded at that position, or the saved corners are
            // dropped.
            if (t != null)
            {
                for (int i = 0; i < 4; ++i)
                {
                    t.globalCorners[i] = cornerInfo[i];
                }
                t.CalcColumnMetadata();
                t.ApplyHeightsToMesh(true);
            }
        }
    }
}
