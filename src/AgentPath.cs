/*
 * Models one path tile on the block grid and works out which neighbours share its path type and
 * which are actually joined by facing outlets. CalcNeighborPathConnections fills the per-direction
 * arrays and the two counts. LoadConnectedInto, NumPathInlets, RemoveNeighborPathsFacingThis and
 * IsLocalPathOutletForMoveDir read those arrays, so their results reflect the last recalculation.
 * CalcRoadMesh and DefaultMoveDir read the nav node (ThisNode) instead. Subclasses can change the
 * direction count and the outlet and inlet rules through the virtual methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class AgentPath : Structure
{
    public bool[] matchingNeighbors;
    public int numMatchingNeighbors;
    public bool[] connectedNeighbors;
    public int numConnectedNeighbors;
    public AgentPath[] matchingNeighborStructures;
    public GameObject[] pathRenders;
    public MeshFilter roadMesh;
    public GridData debugBlockData;

    /// <summary>
    /// Sizes the three per-direction arrays from NumConnectionDirections before the base setup
    /// runs, so every later loop indexes them by direction slot d.
    /// </summary>
    protected override void Awake()
    {
        matchingNeighbors = new bool[NumConnectionDirections()];
        connectedNeighbors = new bool[NumConnectionDirections()];
        matchingNeighborStructures = new AgentPath[NumConnectionDirections()];

        base.Awake();
    }

    protected virtual int NumConnectionDirections()
    {
        return 4;
    }

    /// <summary>
    /// Tests bit dir of a direction mask; for example dir 2 with mask 5 (binary 0101) gives 4 &amp;
    /// 5 = 4, which is above zero, so the result is true.
    /// </summary>
    protected static bool HasMatchingDir(int dir, int combinedNeighbors)
    {
        return ((1 << dir) & combinedNeighbors) > 0;
    }

    public override void CalcNeighborPathConnections()
    {
        base.CalcNeighborPathConnections();
        NavData myData = NavManager.Instance.GetData(block.Position);
        // The counts are reset here because the loop only adds to them.
        numMatchingNeighbors = 0;
        numConnectedNeighbors = 0;
        for(int d = 0; d < NumConnectionDirections(); d++)
        {
            Block neighbor = null;
            // d indexes this object's arrays, while dir is the grid face direction used for
            // neighbour lookups and outlet checks.
            int dir = GridData.faceDirections[d];
            // With nav data and at most four directions, the neighbour comes from the nav node's
            // matched path neighbours; otherwise it falls back to the raw grid neighbour.
            if(null != myData && NumConnectionDirections() <= 4)
            {
                NavData neighborNav = myData.matchingPathNeighbors[dir];
                if(null != neighborNav)
                    neighbor = neighborNav.parentBlock;
            }
            else
            {
                neighbor = block.NeighborBlock(dir);
                
            }
            
            if(neighbor != null && IsCompatiblePathType(neighbor))
            {
                matchingNeighbors[d] = true;
                numMatchingNeighbors++;
                matchingNeighborStructures[d] = neighbor.pathStructure;

                // A link needs outlets on both sides, and the neighbour is asked about the inverse
                // direction, the face that points back at this block.
                if(HasPathOutletFacing(dir) 
                    && neighbor.pathStructure != null 
                   && neighbor.pathStructure.HasPathOutletFacing(GridData.Inverse(dir)))
                {
                    numConnectedNeighbors++;
                    connectedNeighbors[d] = true;
                }
                else
                {
                    connectedNeighbors[d] = false;
                }
            }
            else
            {
                matchingNeighbors[d] = false;
                connectedNeighbors[d] = false;
                matchingNeighborStructures[d] = null;
            }
        }
    }

    bool IsCompatiblePathType(Block other)
    {
        // A power conduit counts as compatible with any block whose structure produces power,
        // whatever the path types are.
        if(powerConduit != null
            && other.structure != null && other.structure.powerProducer != null)
            return true;

        return other.pathStructure != null && PathTypeForStructure(type) == PathTypeForStructure(other.pathStructure.type);
    }

    public virtual bool HasPathOutletFacing(int outletDir)
    {
        return true;
    }

    public virtual bool HasPathInletFacing(int inletDir)
    {
        return true;
    }

    /// <summary>
    /// Gathers the whole network reachable from source through connected neighbours. The count is
    /// logged on every call.
    /// </summary>
    public static List<AgentPath> AllAgentPathsConnectedTo(AgentPath source)
    {
        var addedStructs = new List<AgentPath>();
        source.LoadConnectedInto(addedStructs);

        Debug.Log("Found connected " + addedStructs.Count + " to " + source.ThisNode);

        return addedStructs;
    }

    public override void UpdatePathRenders()
    {
        base.UpdatePathRenders();

        if(null != roadMesh)
            CalcRoadMesh();
    }

    protected void CalcRoadMesh()
    {
        if(null == roadMesh)
        {
            Debug.LogError("Tried to calc road mesh when none existed: " + block.Position);
            return;
        }

        if(null == ThisNode)
        {
            Debug.LogError("Tried to calc road mesh with null node: " + block.Position);
            return;
        }

        roadMesh.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);

        // Each corner height is made relative to the block's base. For example, a corner at global
        // height 2.25 on a block at y 4 with a block height of 0.5 gives 2.25 - 2 = 0.25.
        float[] cornerHeights = new float[4];
        for(int corner = 0; corner < 4; corner++)
        {
            cornerHeights[corner] = ThisNode.globalNavCorners[corner] 
            - (block.Position.y * GridPos.blockHeight);
        }

        // Builds a bit mask of directions that have a matching path neighbour; neighbours in
        // directions 0 and 2 give 1 | 4 = 5, and the mesh is picked by that mask.
        int outletFlags = 0;
        for(int i = 0; i < 4; i++)
        {
            if(ThisNode.matchingPathNeighbors[i])
                outletFlags |= (1 << i);
        }

        roadMesh.mesh = MeshManager.Instance.MeshWithDirections(outletFlags, cornerHeights);
    }

    /// <summary>
    /// A derived one-way direction wins. Otherwise the result is the first of directions 0 to 3
    /// that leads out of this node and into the neighbour there, or -1 if there is none.
    /// </summary>
    public override int DefaultMoveDir()
    {
        if(ThisNode.derivedOneWayDirection != -1)
            return ThisNode.derivedOneWayDirection;

        for(int dir = 0; dir < 4; dir++)
        {
            NavData current = ThisNode;
            NavData dataInDir = current.matchingPathNeighbors[dir];

            if(current.IsNavigableDirectionOut(dir) && dataInDir != null
                && dataInDir.IsNavigableDirectionIn(dir))
                return dir;
        }

        return -1;
    }

    /// <summary>
    /// Depth-first flood fill. The Contains check stops revisits, so loops in the network end. It
    /// follows only connected directions, so it depends on the arrays from the last
    /// CalcNeighborPathConnections.
    /// </summary>
    public void LoadConnectedInto(List<AgentPath> searchList)
    {
        if(searchList.Contains(this))
            return;
        searchList.Add(this);

        for(int n = 0; n < NumConnectionDirections(); n++)
        {
            if(connectedNeighbors[n])
                matchingNeighborStructures[n].LoadConnectedInto(searchList);
        }
    }

    /// <summary>
    /// Destroys each render object and nulls every slot, so the array keeps its length but holds no
    /// stale references.
    /// </summary>
    protected void ClearPathRenders()
    {
        for(int i = 0; i < pathRenders.Length; i++)
        {
            if(null != pathRenders[i])
                GameObject.Destroy(pathRenders[i].gameObject);
            pathRenders[i] = null;
        }
    }

    /// <summary>
    /// Counts neighbours whose outlet faces this block, whether or not this block has an outlet
    /// facing them.
    /// </summary>
    public int NumPathInlets()
    {
        int connections = 0;
        for(int i = 0; i < NumConnectionDirections(); i++)
        {
            AgentPath neighbor = matchingNeighborStructures[i];
            int dir = GridData.faceDirections[i];
            if(neighbor != null && neighbor.HasPathOutletFacing(GridData.Inverse(dir)))
                connections++;
        }
        return connections;
    }

    /// <summary>
    /// Each matching neighbour clears its own direction that points back at this block, the inverse
    /// of the face direction.
    /// </summary>
    public override void RemoveNeighborPathsFacingThis()
    {
        for(int i = 0; i < NumConnectionDirections(); i++)
        {
            AgentPath neighbor = matchingNeighborStructures[i];
            if(neighbor != null)
            {
                int dir = GridData.faceDirections[i];
                neighbor.ClearPipeDir(GridData.Inverse(dir));
            }
        }
    }

    /// <summary>
    /// moveDir is not used, and outletDir is read as a slot index into connectedNeighbors.
    /// </summary>
    public virtual bool IsLocalPathOutletForMoveDir(int moveDir, int outletDir)
    {
        return connectedNeighbors[outletDir];
    }
}
