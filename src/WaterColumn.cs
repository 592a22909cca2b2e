/*
 * Simulates one grid cell of water with a damped pipe model. Each column keeps a depth
 * (fillAmount) above a base height (offset), taken from a duct or from terrain, and compares its
 * surface with an edge height toward each neighbor. LoadNeighbors must run before flow so that
 * neighbors and flowEdges are current. Each step, CalcFlowOut computes a column's outflows and
 * adds them to its neighbors' frameFlowIn, and Flow then applies the net change and zeroes
 * frameFlowIn. Columns that stay nearly still for a second of game time go inactive, and source
 * columns hold their level.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

[SelectionBase]
public class WaterColumn : MonoBehaviour
{

    public float minFlowPerSec = 0.1f;
    private const float pipeArea = 1f;
    private const float pipeLength = 1;

    public static float minFill = 0.00001f;
    public static float upperHeight = 10000;
    /// <summary>
    /// Depth above offset; GlobalFill adds the two to give the surface height that drives flow.
    /// </summary>
    public float fillAmount;
    public float offset;
    public Block block;
    /// <summary>
    /// Sized neighborMax, but only the first flowDirMax entries exchange water; ActiveFlowNeighbor
    /// and the source check in Flow also read the rest.
    /// </summary>
    public WaterColumn[] neighbors;
    /// <summary>
    /// Last computed outflow per direction; CalcFlowOut damps it and carries it into the next step.
    /// </summary>
    public float[] outFlow;
    public float[] inFlow;
    public Coord coord;
    public float lowFlowDuration;
    public float flowDelta;
    public WaterDuct parentDuct;
    public TerrainColumn parentTerrain;
    public bool frozen;
    public float frameFlowInDebug;

    /// <summary>
    /// Sums neighbors' outflow between their CalcFlowOut and this column's Flow.
    /// </summary>
    public float frameFlowIn;
    public float frameFlowOut;

    public MeshRenderer surfaceBox;
    public MeshRenderer surfaceRenderer;
    public MeshFilter surfaceMeshFilter;
    public Mesh surfaceMeshInstance;
    public MeshData meshData;

    /// <summary>
    /// Own lip height per side; water must rise above it to leave that way.
    /// </summary>
    public float[] internalEdges;
    public float[] neighborEdges;
    /// <summary>
    /// Per direction, the higher of this column's lip and the neighbor's facing lip.
    /// </summary>
    public float[] flowEdges;
    public float[] globalCorners;
    public float[] localCorners;
    public float[] globalBaselines;
    public bool[] activeFlowDirections;
    public float minFlowPerFrame;
    public bool isCappingFlow;
    public bool isActive;
    /// <summary>
    /// A source has its fill reset to startFill at the end of each Flow, so its level stays fixed.
    /// </summary>
    public bool isSource;
    public float startFill;


    /// <summary>
    /// Each column gets its own new Mesh so surface updates never touch another column's geometry.
    /// </summary>
    private void Awake()
    {
        outFlow = new float[WaterManager.flowDirMax];
        inFlow = new float[WaterManager.flowDirMax];
        neighbors = new WaterColumn[WaterManager.neighborMax];
        neighborEdges = new float[WaterManager.flowDirMax];
        flowEdges = new float[WaterManager.flowDirMax];
        activeFlowDirections = new bool[WaterManager.flowDirMax];
        localCorners = new float[4];
        globalCorners = new float[4];
        globalBaselines = new float[4];
        internalEdges = new float[4];
        surfaceMeshFilter.sharedMesh = new Mesh();
        surfaceMeshInstance = surfaceMeshFilter.sharedMesh;
        meshData = new MeshData(surfaceMeshInstance);
    }



    public GridPos Position
    {
        get { return block.Position; }
    }



    public Vector3 TopVector()
    {
        float topY = GlobalFill();
        return new Vector3(Position.x, topY, Position.z);
    }



    /// <summary>
    /// Duct water sits on a flat base of the block floor plus the duct's groundOffset. Its edges
    /// come from the duct's height for each side. Does nothing without a duct.
    /// </summary>
    public  void CalcDuctData()
    {
        if (null == parentDuct) { return; }

        NavData thisData = NavManager.Instance.GetData(Position);
        offset = Position.y * GridPos.blockHeight + parentDuct.groundOffset;
        for (int i = 0;i<4;i++)
        {
            globalBaselines[i] = offset;
            internalEdges[i] = (Position.y + parentDuct.LocalHeightForSide(i)) * GridPos.blockHeight;
        }
    }



    /// <summary>
    /// Terrain water uses the block floor as offset, the terrain's corner heights as baselines and
    /// the terrain's lowest edge height per side as lips.
    /// </summary>
    public void CalcLocalTerrainData()
    {
        if (parentTerrain == null)
        {
            return;
        }
        offset = Position.y * GridPos.blockHeight;
        for (int i = 0; i < 4; i++)
        {
            globalBaselines[i] = parentTerrain.GetGlobalCorner(i);
            internalEdges[i] = parentTerrain.GlobalEdgeMin(i);
        }
    }



    /// <summary>
    /// Reading .material gives this renderer its own material instance, so only this box changes
    /// color.
    /// </summary>
    public void ToggleFrozen()
    {
        frozen = !frozen;
        if (frozen)
        {
            surfaceBox.material.color = Color.black;
        }
        else
        {
            surfaceBox.material.color = Color.white;
        }
    }



    public float GlobalFill() { return fillAmount + offset; }



    /// <summary>
    /// Missing or empty neighbors give null. In a flow direction the neighbor must also be marked
    /// active; higher indices return any filled neighbor.
    /// </summary>
    public WaterColumn ActiveFlowNeighbor(int dirInt)
    {
        WaterColumn neighbor = neighbors[dirInt];
        if (null != neighbor && neighbor.fillAmount > 0)
        {
            if (dirInt < WaterManager.flowDirMax && !activeFlowDirections[dirInt])
            {
                return null;
            }
            else
            {
                return neighbor;
            }
        }
        else
        {
            return null;
        }
    }



    public void PrintNeighbors()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < WaterManager.neighborMax; i++)
        {
            if (null != neighbors[i])
            {
                sb.Append(i + " ");
            }
        }
        Debug.Log(Position + " neighbors: " + sb.ToString());
    }



    public bool IsTerrainWater()
    {
        return null == parentDuct;
    }



    /// <summary>
    /// For each direction, a cell outside the bounds has no neighbor.
    /// </summary>
    public void LoadNeighbors()
    {
        for (int i = 0; i < WaterManager.neighborMax; i++)
        {
            GridPos offsetPos = Position.Offset(i);
            if (!BlockManager.Instance.InBounds(offsetPos))
            {
                neighbors[i] = null;
                continue;
            }
            var neighborFillState = BlockManager.Instance.TerrainFillStateForPos(offsetPos);
            bool isSolid = false;
            // A fully filled ground cell or a cell holding a solid structure counts as solid.
            if (neighborFillState.fillState == GroundFillState.Full)
            {
                isSolid = true;
            }
            else
            {
                Block neighborBlock = BlockManager.Instance.GetBlock(offsetPos);
                if (neighborBlock != null && null != neighborBlock.structure && Structure.IsSolid(neighborBlock.structure.type))
                {
                    isSolid = true;
                }
            }

            if (isSolid)
            {
                TerrainColumn terrain = BlockManager.Instance.GetTerrain(offsetPos);
                if (terrain == null)
                {
                    neighbors[i] = null;
                }
                else
                {
                    // Water beside a solid cell can only sit on top of it, so the search starts at
                    // the higher of this column's y and the terrain's lowest block.
                    int minimumY = Mathf.Max(Position.y, terrain.globalMinBlockY);
                    neighbors[i] = WaterManager.Instance.GetLowestWater(offsetPos.x, minimumY, offsetPos.z);
                }
            }
            else
            {
                neighbors[i] = WaterManager.Instance.GetHighestWater(offsetPos.x, Position.y, offsetPos.z);
            }
        }
        // With no neighbor column, the edge comes from the neighbor cell's highest edge facing
        // back toward this column.
        for (int i = 0; i < WaterManager.flowDirMax; i++)
        {
            if (null != neighbors[i])
            {
                neighborEdges[i] = neighbors[i].internalEdges[GridData.Inverse(i)];
            }
            else
            {
                GridPos neighborPos = Position.Offset(i);
                neighborEdges[i] = WaterManager.Instance.HighestNeighborEdge(neighborPos, GridData.Inverse(i));
            }
        }
        // Water crosses only where it clears both lips.
        for (int i = 0; i < WaterManager.flowDirMax; i++)
        {
            flowEdges[i] = Mathf.Max(neighborEdges[i], internalEdges[i]);
        }
    }



    /// <summary>
    /// Computes this step's outflow in every direction, may spill into new columns, limits the
    /// total to the water present and credits each neighbor's frameFlowIn.
    /// </summary>
    public void CalcFlowOut(float deltaTime)
    {
        if (frozen)
        {
            for (int i = 0; i < WaterManager.flowDirMax; i++)
            {
                outFlow[i] = 0;
            }
        }
        float topOfWater = GlobalFill();
        bool overFlow = false;
        frameFlowOut = 0;
        for (int i = 0; i < WaterManager.flowDirMax; i++)
        {
            WaterColumn neighbor = neighbors[i];
            if (null == neighbor)
            {
                // The spill threshold is in effect a surface more than 0.05 above the edge. Below
                // a 0.1 excess, InverseLerp clamps to 1 and val is 0.05; from 0.1 up, val drops
                // under 0.05 and the excess always wins. A new overflow column is activated, loads
                // its neighbors, and each of those reloads so that it links back.
                if (topOfWater > flowEdges[i])
                {
                    float diff = topOfWater - flowEdges[i];
                    float val = Mathf.InverseLerp(1, 0.1f, diff) * 0.05f;
                    if (topOfWater - flowEdges[i] > val)
                    {
                        overFlow = true;
                        Debug.DrawLine(Position.WorldVector + Vector3.up, Position.Offset(i).WorldVector, Color.magenta, 3);
                        neighbor = WaterManager.Instance.CreateOverflowWater(Position.Offset(i));
                        if (null != neighbor)
                        {
                            neighbor.isActive = true;
                            neighbor.LoadNeighbors();
                            for (int j = 0; j < WaterManager.flowDirMax; j++)
                            {
                                WaterColumn n = neighbor.neighbors[j];
                                if (null != n)
                                {
                                    n.LoadNeighbors();
                                }
                            }
                        }
                    }
                }
            }
            if (null != neighbor)
            {
                // An edge at or above the surface blocks flow in that direction.
                if (flowEdges[i] >= topOfWater)
                {
                    outFlow[i] = 0;
                    activeFlowDirections[i] = false;
                    continue;
                }
                // Head between the two surfaces. A negative head shrinks the damped flow and can
                // push it under the minimum, which zeroes it.
                float height = topOfWater - neighbor.GlobalFill();

                // A sleeping neighbor is woken only by a head of 0.02 or more; the direction still
                // counts as active.
                if (!neighbor.isActive)
                {
                    if (height < 0.02f)
                    {
                        outFlow[i] = 0;
                        activeFlowDirections[i] = true;
                        continue;
                    }
                    else
                    {
                        neighbor.isActive = true;
                    }
                }
                minFlowPerFrame = minFlowPerSec * deltaTime;

                // Keeps 98% of last step's flow and adds g times head. Example: with no prior
                // flow, deltaTime 0.02 and head 0.5 give 0.098, above the 0.002 minimum.
                float flow = outFlow[i]*0.98f + deltaTime * pipeArea * (9.8f * height / pipeLength);

                if (flow < minFlowPerFrame)
                {
                    flow = 0;
                }
                frameFlowOut += flow;
                outFlow[i] = flow;


                activeFlowDirections[i] = true;
            }
            else
            {
                activeFlowDirections[i] = false;
            }
        }
        // Scales outflows proportionally so they never drain more than fillAmount. Example: 0.3
        // and 0.1 wanted from 0.2 of water become 0.15 and 0.05.
        if (frameFlowOut > 0 && frameFlowOut > fillAmount)
        {
            isCappingFlow = true;
            float totalDesiredFlow = frameFlowOut;
            frameFlowOut = 0;
            for (int i = 0; i < WaterManager.flowDirMax; i++)
            {
                float percent = outFlow[i] / totalDesiredFlow;
                outFlow[i] = percent * fillAmount;
                frameFlowOut += outFlow[i];
            }
        }
        else
        {
            isCappingFlow = false;

        }
        for (int i = 0; i < WaterManager.flowDirMax; i++)
        {
            if (outFlow[i] > 0f)
            {
                WaterColumn icn = neighbors[i];
                if (null != icn)
                {
                    icn.frameFlowIn += outFlow[i];
                }
            }
        }
    }



    /// <summary>
    /// Applies the inflow and outflow gathered this step, tracks how long the column has been
    /// nearly still and handles sources.
    /// </summary>
    public void Flow()
    {
        startFill = fillAmount;
        for (int i = 0; i < WaterManager.flowDirMax; i++)
        {
            int inverseDir = GridData.Inverse(i);
            WaterColumn icn = neighbors[inverseDir];
            if (null != icn)
            {
                // Records per direction what the opposite neighbor sent this way.
                inFlow[i] = icn.outFlow[i];
            }
        }
        fillAmount += frameFlowIn;
        fillAmount -= frameFlowOut;


        // Both terms are non-negative, so this is total movement. Under 0.001 for a second of game
        // time, the column sleeps.
        flowDelta  = Mathf.Abs(frameFlowIn + frameFlowOut);
        if (flowDelta < 0.001f)
        {
            lowFlowDuration += TimeManager.deltaGameTime;
            if (lowFlowDuration >= 1f)
            {
                isActive = false;
                lowFlowDuration = 0;
                // Rounds the depth to three decimals on sleeping, e.g. 0.12345 becomes 0.123.
                fillAmount = Mathf.RoundToInt(fillAmount * 1000)/1000f;
                for (int p = 0; p < neighbors.Length; p++)
                {
                    WaterColumn neighbor = neighbors[p];
                    // A settled column touching a source becomes a source itself and levels its
                    // surface to match it.
                    if(null != neighbor && neighbor.isSource)
                    {
                        isSource = true;
                        fillAmount = neighbor.GlobalFill() - offset;
                        return;
                    }
                }
            }
        }
        else
        {
            lowFlowDuration = 0;
        }
        frameFlowInDebug = frameFlowIn;
        frameFlowIn = 0;
        if (isSource)
        {
            fillAmount = startFill;
        }
    }



    /// <summary>
    /// Detaches the column from its current block and the dictionary, then attaches it to the
    /// target block, creating an empty block if none exists. Recomputes terrain data, wakes the
    /// column, drops source status and rebuilds its surface mesh.
    /// </summary>
    public void MoveToBlock(GridPos nextPos)
    {
        Block currentBlock = block;
        currentBlock.waterColumn = null;
        WaterManager.Instance.waterColumnDict[currentBlock.Position] = null;
        Block nextBlock = BlockManager.Instance.GetBlock(nextPos);
        if (nextBlock == null)
        {
            nextBlock = BlockManager.Instance.CreateEmptyBlock(nextPos);
        }

        nextBlock.waterColumn = this;
        block = nextBlock;
        gameObject.transform.position = nextPos.WorldVector;
        WaterManager.Instance.waterColumnDict[nextPos] = this;
        CalcLocalTerrainData();
        isActive = true;
        isSource = false;
        WaterManager.Instance.UpdateMeshFromCorners(this);
    }



    /// <summary>
    /// Unity does not free a Mesh created at runtime together with its GameObject, so the one made
    /// in Awake is destroyed here.
    /// </summary>
    private void OnDestroy()
    {
        if (null != surfaceMeshInstance)
        {
            Destroy(surfaceMeshInstance);
        }
    }



    /// <summary>
    /// Unlinks the column from the list, its block and the dictionary, whose entry is set to null
    /// rather than removed. It tells the block only when updateMetadata is true, then destroys the
    /// GameObject.
    /// </summary>
    public void RemoveFromGame(bool updateMetadata)
    {
        WaterManager.Instance.waterColumnList.Remove(this);
        block.waterColumn = null;
        WaterManager.Instance.waterColumnDict[Position] = null;
        if (updateMetadata)
        {
            block.OnComponentRemoved();
        }
        GameObject.Destroy(gameObject);
    }



}
