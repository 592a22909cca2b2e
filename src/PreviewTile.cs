/*
 * Shapes and places a highlight tile over a grid cell so it follows the ground's corner heights,
 * or positions it as a marker for a conveyor, an access point or a facing direction.
 * AdjustMeshAndMaterial reads the foundation corner heights, builds the tile's own mesh on first
 * use and rotates it to the facing direction. The material is swapped only when the highlight type
 * changes.
 */
using System;
using UnityEngine;

[SelectionBase]
public class PreviewTile : MonoBehaviour
{
    public MeshRenderer renderer;
    public MeshFilter surfaceMeshFilter;

    [NonSerialized] public Mesh surfaceMeshInstance;
    [NonSerialized] public MeshData meshData;

    /// <summary>
    /// Written on each AdjustMeshAndMaterial call, recording the last cell and fill state shown.
    /// </summary>
    public GridPos debugPos;
    public GroundFillState debugFillState;
    public HighlightType loadedHighlightType;

    /// <summary>
    /// Runs once per tile: after the first call meshData is set, so later calls reuse the same mesh
    /// instead of creating another.
    /// </summary>
    public void CreateCustomMesh()
    {
        if (meshData == null)
        {
            surfaceMeshFilter.sharedMesh = new Mesh();
            surfaceMeshInstance = surfaceMeshFilter.sharedMesh;
            meshData = new MeshData(surfaceMeshInstance);
        }
    }

    public void AdjustMeshAndMaterial(GridPos p, HighlightType highlightType)
    {
        AdjustMeshAndMaterial(p, highlightType, 0);
    }

    public void AdjustMeshAndMaterial(GridPos p, HighlightType highlightType, int facingDir)
    {
        GroundFillData foundationData = BlockManager.Instance.FoundationDataForPos(p);
        GroundFillState fillState = foundationData.fillState;

        debugFillState = fillState;
        debugPos = p;
        Vector3 worldPos = p.WorldVector;
        transform.position = worldPos;
        float centerHeight = worldPos.y;
        // Lifts the tile above the ground surface, higher when grass is drawn.
        float grassOffset = TerrainManager.Instance.isGrassEnabled ? 0.4f : 0.1f;
        float[] heights = new float[4];
        for (int corner = 0; corner < 4; corner++)
        {
            // Heights are relative to the cell center and are stored under the corner index
            // rotated by -facingDir. This undoes the transform rotation set below, so each corner
            // matches the world corner it was measured at.
            heights[GridData.Rotate(corner, -facingDir)] = foundationData.globalFoundationCornerHeights[corner] - centerHeight + grassOffset;
        }

        CreateCustomMesh();
        MeshManager.AssignQuadHeights(meshData, heights);
        transform.rotation = GridData.RotationForDir(facingDir);

        // Caches the loaded type so repeated calls with the same highlight skip material
        // assignment.
        if (highlightType != loadedHighlightType)
        {
            renderer.sharedMaterial = MaterialManager.MaterialForHighlightType(highlightType);
            loadedHighlightType = highlightType;
        }
    }

    public void LoadDirectional(ItemConveyor conveyor)
    {
        transform.SetParent(conveyor.transform);
        transform.localPosition = new Vector3(0f, 0.5f, 1f);
        renderer.sharedMaterial = MaterialManager.MaterialForAccess(AccessType.In);
    }

    public void LoadAccessPoint(AccessPoint a)
    {
        renderer.sharedMaterial = MaterialManager.MaterialForAccess(AccessType.In);
        gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        gameObject.transform.position = a.worldVector + new Vector3(0f, 0.5f, 0f);
        // Moves the marker 0.25 units against the access point's facing direction.
        gameObject.transform.localPosition += GridPos.VectorForBlockDir(a.localFacingDir) * -0.25f;
        gameObject.transform.rotation = a.IconRotation();
    }

    public void LoadFacingDirection()
    {
        renderer.sharedMaterial = MaterialManager.MaterialForAccess(AccessType.In);
        gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        gameObject.transform.localRotation = Quaternion.identity;
    }
}
