/*
 * Keeps a grid-keyed registry of NavData nodes, one GameObject per navigable grid position, and
 * runs the searches that agents and pipes use to move across them. UpdateLocalNavDataAtPosition
 * and ClearNavData create and remove nodes, which are tracked in both navDataList and
 * navDataCache. ScanAll links nodes to their neighbors, and access points are kept in a separate
 * position-keyed list. Every search first resets the temporary search state of the nodes in
 * modifiedNavPositions and then rewrites per-node fields such as costFromStart, searchParent and
 * isInOpenList, so only one search can use those fields at a time. NavSearchCondition decides
 * which node ends a search, and NavDebug and the Update loop draw optional debug markers and
 * lines.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Debug marker tied to one NavData. LinkData sets the link in both directions, and Update copies
/// the node's grid height into layer every frame for inspection.
/// </summary>
public class NavDebug : MonoBehaviour
{
    [SerializeField] private NavData linkedData;
    public bool isPartial;
    public int layer;
    public MeshRenderer meshRenderer;

    public List<string> assessments;




    void Awake()
    {
        assessments = new List<string>();
    }

    void Update()
    {
        // Only the y component of the grid position is copied; x and z are not kept.
        if (null != linkedData)
        {
            layer = linkedData.position.y;
        }
    }

    /// <summary>
    /// Passing null clears only this side of the link; the NavData that was linked before keeps its
    /// debugNode pointing here.
    /// </summary>
    public void LinkData(NavData data)
    {
        linkedData = data;
        if (null != data)
        {
            data.debugNode = this;
        }
    }
}

public class NavManager : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake, so the last NavManager to run Awake becomes Instance.
    /// </summary>
    private static NavManager instance;

    public static int preferredTerrainCost = 6;
    public static int nonPreferredTerrainCost = 10;

    /// <summary>
    /// navDataList is for iteration and navDataCache is for lookup by GridPos.
    /// CreateNavDataForPosition adds a node to both, and ClearNavData removes it from the list and
    /// sets its cache entry to null, so the two must be changed together.
    /// </summary>
    public List<NavData> navDataList;
    /// <summary>
    /// Nodes whose temporary search state needs resetting. ClearAllTempSearchData resets them and
    /// empties this list at the start of each search.
    /// </summary>
    public List<NavData> modifiedNavPositions;

    private Dictionary<GridPos, NavData> navDataCache;
    /// <summary>
    /// One position can hold several access points, but GetAccessPoint returns only the first of
    /// them.
    /// </summary>
    private DictionaryList<GridPos, AccessPoint> accessPoints;


    /// <summary>
    /// Incremented for every node that NavPathWithCondition expands. Once it reaches 5000, that
    /// search logs an error and returns null.
    /// </summary>
    public int safetyCount;

    public bool drawDebugLines;
    public bool useDebugText;
    public bool drawDebugNodes;
    public bool detailedDebug;
    public bool drawDebugOneWay;
    public bool printNavSearchDebug;

    public static int directionalPenalty = 2;


    /// <summary>
    /// The containers are created here, so GetData, AddAccessPoint and the searches must not be
    /// called before this Awake has run.
    /// </summary>
    void Awake()
    {
        instance = this;

        navDataCache = new Dictionary<GridPos, NavData>();
        accessPoints = new DictionaryList<GridPos, AccessPoint>(true);

        navDataList = new List<NavData>();
        modifiedNavPositions = new List<NavData>();

    }
    void Update()
    {

        if (drawDebugLines)
        {
            // Each node redraws its own debug lines and then those of its four sub-nodes, if it
            // has any.
            foreach (NavData navDataEntry in navDataList)
            {
                navDataEntry.UpdateDebugLines();
                if (navDataEntry.subNodes != null)
                {
                  for (int j = 0; j < 4; j++) {
                    navDataEntry.subNodes[j].UpdateDebugLines();
                  }
                }
            }
        }

        if (drawDebugNodes)
        {
            foreach (NavData navDataEntry in navDataList)
            {
                // Markers are requested for every node and sub-node, but only the top-level node's
                // marker is moved and colored below.
                navDataEntry.TryAddDebugNode();

                if (navDataEntry.subNodes != null)
                {
                  for (int i = 0; i < navDataEntry.subNodes.Length; i++) {
                    navDataEntry.subNodes[i].TryAddDebugNode();
                  }
                }

                if (null != navDataEntry.debugNode)
                {
                    // The marker is snapped back onto the node every frame, so the chute and
                    // conveyor lift below is applied once per frame and does not build up.
                    navDataEntry.debugNode.transform.position = navDataEntry.transform.position;
                    // The first matching case wins: building-obstructed or overhead-blocked is
                    // magenta, water-blocked is blue, chute or conveyor is cyan and raised 0.4,
                    // footpath is yellow, road is grey, grass is green, unwalkable is red, and
                    // anything else is white.
                    if (navDataEntry.isBuildingObstructed) {
                      navDataEntry.debugNode.meshRenderer.sharedMaterial = MaterialManager.Instance.debugMagenta;
                    } else if (navDataEntry.navModifier == NavModifier.OverheadBlocked) {
                      navDataEntry.debugNode.meshRenderer.sharedMaterial = MaterialManager.Instance.debugMagenta;
                    } else if (navDataEntry.navModifier == NavModifier.WaterBlocked) {
                      navDataEntry.debugNode.meshRenderer.sharedMaterial = MaterialManager.Instance.debugBlue;
                    } else if (navDataEntry.navPathType == NavPathType.Chute || navDataEntry.navPathType == NavPathType.ConveyorBelt)
                    {
                        navDataEntry.debugNode.transform.position += new Vector3(0,0.4f,0);
                        navDataEntry.debugNode.meshRenderer.sharedMaterial = MaterialManager.Instance.debugCyan;
                    }
                    else if (navDataEntry.navPathType == NavPathType.FootPath)
                    {
                        navDataEntry.debugNode.meshRenderer.sharedMaterial = MaterialManager.Instance.debugYellow;
                    }
                    else if (navDataEntry.navPathType == NavPathType.Road)
                    {
                         navDataEntry.debugNode.meshRenderer.sharedMaterial = MaterialManager.Instance.debugGrey;
                    }
                    else if (navDataEntry.navPathType == NavPathType.TerrainGrass)
                    {
                        navDataEntry.debugNode.meshRenderer.sharedMaterial = MaterialManager.Instance.debugGreen;
                    }
                    else if (navDataEntry.navPathType == NavPathType.Unwalkable)
                    {
                        navDataEntry.debugNode.meshRenderer.sharedMaterial = MaterialManager.Instance.debugRed;
                    }
                    else
                    {
                        navDataEntry.debugNode.meshRenderer.sharedMaterial = MaterialManager.Instance.debugWhite;
                    }
                }
            }
        }

        if (drawDebugOneWay)
        {

            foreach (NavData navDataEntry in navDataList)
            {
                if (navDataEntry.isOneWay)
                {
                    // The green pointer shows the derived one-way direction. It runs 0.75 units
                    // long, starting 1.2 above the node and ending 1 above it at its tip.
                    Vector3 waytoLinePointer = GridPos.VectorForBlockDir(navDataEntry.derivedOneWayDirection) * 0.75f;
                    Vector3 pointerStart = navDataEntry.transform.position + new Vector3(0, 1, 0);

                    Debug.DrawLine(pointerStart + new Vector3(0, 0.2f, 0), pointerStart + waytoLinePointer, Color.green);
                    // A specifiedOneWayDirection of -1 means none was set. Otherwise a yellow
                    // 0.5-unit line is drawn at height 1.2 in that direction.
                    if(navDataEntry.specifiedOneWayDirection != -1)
                    {
                        Vector3 startPoint2 = navDataEntry.transform.position + new Vector3(0, 1.2f, 0);
                        Vector3 endPointLine2 = GridPos.VectorForBlockDir(navDataEntry.specifiedOneWayDirection) * 0.5f;
                        Debug.DrawLine(startPoint2, startPoint2 + endPointLine2, Color.yellow);
                    }
                }
            }
        }
    }
    private GameManager gm
    {
        get { return GameManager.Instance; }
    }
    private BlockManager bm
    {
        get { return BlockManager.Instance; }
    }
    /// <summary>
    /// Returns null until a NavManager has run Awake.
    /// </summary>
    public static NavManager Instance
    {
        get
        {
            return instance;
        }
    }


    /// <summary>
    /// Destroys each node's GameObject, then empties the node list, the cache, the temporary-search
    /// list and the access points.
    /// </summary>
    public void ClearAll()
    {
        for (int i = 0; i < navDataList.Count; i++)
        {
            Destroy(navDataList[i].gameObject);
        }
        navDataList.Clear();
        navDataCache.Clear();
        modifiedNavPositions.Clear();
        accessPoints.Clear();
    }

    public NavData GetDataNearby(Vector3 vector)
    {
        // World y is divided by GridPos.blockHeight before rounding, while x and z are rounded
        // directly. For example, x 3.4 and z 7.6 give cell x 3 and z 8.
        GridPos node = new GridPos(Mathf.RoundToInt(vector.x), Mathf.RoundToInt(vector.y / GridPos.blockHeight), Mathf.RoundToInt(vector.z));
        NavData checkNodeData = GetData(node);
        if (null != checkNodeData)
        {
            return checkNodeData;
        }

        // If no node sits at the exact cell, the column is scanned upward. The scan starts at the
        // lower of the column's globalMinBlockY and the cell's y, stops before heightRadius, and
        // returns the lowest node found. It returns null if the column is missing or has no node
        // in that range.
        TerrainColumn column = BlockManager.Instance.GetTerrain(node);
        if (column != null)
        {
            int minY = Mathf.Min(column.globalMinBlockY, node.y);
            for (int i = minY; i < BlockManager.Instance.heightRadius; i++)
            {
                checkNodeData = GetData(new GridPos(node.x, i, node.z));
                if (null != checkNodeData)
                {
                    return checkNodeData;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// This overload does no vertical scan; it is an exact lookup, the same as GetData.
    /// </summary>
    public NavData GetDataNearby(GridPos position)
    {
        return GetData(position);
    }

    /// <summary>
    /// Returns null both for positions that were never registered and for positions cleared by
    /// ClearNavData, whose cache value is left as null.
    /// </summary>
    public NavData GetData(GridPos position)
    {
        NavData checkNodeData;
        if (navDataCache.TryGetValue(position, out checkNodeData))
        {
            return checkNodeData;
        }
        else
        {
            return null;
        }
    }

    public AccessPoint GetAccessPoint(GridPos position)
    {
        List<AccessPoint> positionAPs = accessPoints.GetList(position);
        if (positionAPs != null && positionAPs.Count > 0)
        {
            return positionAPs[0];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// The entry is stored under worldPosition at the moment of the call. RemoveAccessPoint looks
    /// it up by the current worldPosition, so the two must still match for the removal to find it.
    /// </summary>
    public void AddAccessPoint(AccessPoint a)
    {
        accessPoints.Add(a.worldPosition, a);
    }

    public void RemoveAccessPoint(AccessPoint a)
    {
        accessPoints.Remove(a.worldPosition, a);
    }

    /// <summary>
    /// Tries the exact cell, then the cell above, then the cell below, and returns the first node
    /// found.
    /// </summary>
    public NavData AccessPointNode(GridPos p)
    {
        NavData checkNodeData = GetData(p);
        if (null != checkNodeData)
        {
            return checkNodeData;
        }
        checkNodeData = GetData(p.Up);
        if (null != checkNodeData)
        {
            return checkNodeData;
        }
        checkNodeData = GetData(p.Down);
        if (null != checkNodeData)
        {
            return checkNodeData;
        }
        return null;
    }

    public void ClearNavData(GridPos p)
    {
        NavData checkNodeData = GetData(p);
        if (null == checkNodeData)
        {
            return;
        }
        // Agents whose paths pass through this node or any of its sub-nodes are asked to
        // recalculate while the node still exists, before it is taken out of the registry.
        checkNodeData.QueuePathRecalcIfInAgentPath();

        if (checkNodeData.subNodes != null)
        {
          for (int i = 0; i < checkNodeData.subNodes.Length; i++) {
            checkNodeData.subNodes[i].QueuePathRecalcIfInAgentPath();
          }
        }


        // The key stays in the dictionary with a null value instead of being removed; GetData
        // treats this the same as a missing key.
        navDataCache[p] = null;
        navDataList.Remove(checkNodeData);
        if (null != checkNodeData.debugNode)
        {
            Destroy(checkNodeData.debugNode.gameObject);
            checkNodeData.debugNode = null;
        }

        Destroy(checkNodeData.gameObject);
    }


    /// <summary>
    /// Rebuilds the whole map in three ordered passes. Every terrain column first creates or
    /// updates its local nodes. Then each node matches its neighbors over the full set of nodes.
    /// Finally each access point relinks to the nodes now present.
    /// </summary>
    public void ScanAll()
    {

      foreach (var kvp in TerrainManager.Instance.terrainDictionary) {
        kvp.Value.ScanLocalNavData();
      }

        for (int i = 0; i < navDataList.Count; i++)
        {
            navDataList[i].CalcMatchingNeighbors();
        }

        // confirm access point tied nodes
        var aps = accessPoints.GetAllItems();
        if (aps != null)
        {
            for (int i = 0; i < aps.Count; i++)
            {
                aps[i].RecalcNavLink();
            }
        }
    }

    /// <summary>
    /// Creates a node only for an in-bounds position that has none; a node that already exists is
    /// left as it is.
    /// </summary>
    private void ConfirmDataAtPosition(GridPos position)
    {
        if (!BlockManager.Instance.InBounds(position))
        {
            return;
        }
        if (null == GetData(position))
        {
            CreateNavDataForPosition(position);
        }
    }

    /// <summary>
    /// Runs per grid cell. If the cell's summary path type is anything other than None, a node is
    /// created when missing and then its block attributes, sub-node state and sub-node attributes
    /// are recalculated in that order. Otherwise any node at the cell is removed.
    /// </summary>
    public void UpdateLocalNavDataAtPosition(GridPos p)
    {
        if (ShouldHaveNavData(p))
        {
            // confirm NavData is present
            NavData localData = GetData(p);
            if (null == localData)
            {
                localData = CreateNavDataForPosition(p);
            }
            localData.CalcLocalBlockAttributes();
          localData.CheckSubNodeState();
          localData.CalcLocalSubNodeAttributes();
        }
        else
        {
            ClearNavData(p);
        }
    }

    private bool ShouldHaveNavData(GridPos p)
    {
        NavPathType navType = Block.GetSummaryNavPathType(p);
        if (navType == NavPathType.None)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Places the new GameObject using the TerrainAverage offset and adds the NavData component. It
    /// registers the node in both navDataList and navDataCache, overwriting any cache entry already
    /// stored for that position.
    /// </summary>
    private NavData CreateNavDataForPosition(GridPos pos)
    {
        GameObject navDataObject = new GameObject();
        navDataObject.name = string.Concat("Nav Data " + pos);
        navDataObject.transform.position = BlockManager.CreateVectorForPos(pos, OffsetType.TerrainAverage);


        NavData navData = navDataObject.AddComponent<NavData>();
        navData.position = pos;
        navDataList.Add(navData);
        navDataCache[pos] = navData;

        // Passing true keeps the world position that was just set when the object is parented
        // under nodeParent.
        navDataObject.transform.SetParent(GameManager.Instance.nodeParent, true);
        return navData;

    }

    private bool InBounds(GridPos p)
    {
        return BlockManager.Instance.InBounds(p);
    }

    /// <summary>
    /// A null agent marks the node as free, and a null node is ignored.
    /// </summary>
    public void SetOccupied(NavData data, ItemConveyor occupyingAgent)
    {
        if (null != data)
        {
            data.occupyingAgent = occupyingAgent;
            data.isOccupied = (null != occupyingAgent);
        }
    }

    /// <summary>
    /// Breadth-first flood from startNode over the four navNeighbors. Each step costs 1, and the
    /// result is every reached node that meets the condition, in the order the nodes were dequeued.
    /// maxPathCost caps the number of steps, and maxBlockDistance limits GridPos.BlockDistance from
    /// the start. maxBlockRadius checks x and z separately, giving a square: with radius 2 and a
    /// start at x 5, a neighbor at x 8 is cut off whatever its z. Direction rules and walkability
    /// are not checked here.
    /// </summary>
    public List<NavData> NavListWithCondition(NavData startNode, NavSearchCondition searchCondition)
    {
        // With all three limits at zero, only this warning is logged and the flood continues
        // through every connected node.
        if (searchCondition.maxBlockRadius == 0 && searchCondition.maxPathCost == 0 && searchCondition.maxBlockDistance == 0)
        {
            Debug.LogWarning("Calling for nav group without max radius, distance, or cost!");
        }
        ClearAllTempSearchData();
        List<NavData> results = new List<NavData>();
        // A null start gives an empty list rather than null, and the temporary data has already
        // been cleared by then.
        if (null == startNode)
        {
            return results;
        }

        List<NavData> frontier = new List<NavData>();
        NavData visittedNavigationNode = null;

        frontier.Add(startNode);
        do
        {
            visittedNavigationNode = frontier[0];
            frontier.RemoveAt(0);
            visittedNavigationNode.isInOpenList = false;
            if (searchCondition.MeetsRequirement(visittedNavigationNode))
            {
                results.Add(visittedNavigationNode);
            }
            int neighborCost = 0;
            for (int i = 0; i < 4; i++)
            {
                NavData neighborNode = visittedNavigationNode.navNeighbors[i];
                if (null == neighborNode || neighborNode.excludeFromSearch)
                {
                    continue;
                }
                neighborCost = 1;
                int costSoFar = visittedNavigationNode.costFromStart + neighborCost;

                if (searchCondition.maxPathCost > 0)
                {
                    if (costSoFar > searchCondition.maxPathCost)
                    {
                        // A rejected neighbor is marked excluded and flagged for the next reset.
                        // Later expansions that reach it again skip it at the exclusion check
                        // instead of repeating the limit tests.
                        neighborNode.excludeFromSearch = true;
                        neighborNode.FlagForTempData();
                        continue;
                    }
                }
                if (searchCondition.maxBlockDistance > 0)
                {
                    if (neighborNode.position.BlockDistance(startNode.position) > searchCondition.maxBlockDistance)
                    {
                        neighborNode.excludeFromSearch = true;
                        neighborNode.FlagForTempData();
                        continue;
                    }
                }
                if (searchCondition.maxBlockRadius > 0)
                {
                    int horizontalDistance = Mathf.Abs(neighborNode.position.x - startNode.position.x);
                    if (horizontalDistance > searchCondition.maxBlockRadius)
                    {
                        neighborNode.excludeFromSearch = true;
                        neighborNode.FlagForTempData();
                        continue;
                    }
                    int verticalDistance = Mathf.Abs(neighborNode.position.z - startNode.position.z);
                    if (verticalDistance > searchCondition.maxBlockRadius)
                    {
                        neighborNode.excludeFromSearch = true;
                        neighborNode.FlagForTempData();
                        continue;
                    }
                }
                // A costFromStart of 0 means the node has not been reached yet in this search. A
                // node already reached is re-queued only when a cheaper cost is found and it is
                // not already in the frontier.
                if (neighborNode.costFromStart == 0)
                {
                    neighborNode.costFromStart = costSoFar;
                    frontier.Add(neighborNode);
                    neighborNode.isInOpenList = true;

                    neighborNode.FlagForTempData();
                }
                else
                {
                    if (costSoFar < neighborNode.costFromStart)
                    {
                        neighborNode.costFromStart = costSoFar;

                        if (!neighborNode.isInOpenList)
                        {
                            frontier.Add(neighborNode);
                            neighborNode.isInOpenList = true;

                            neighborNode.FlagForTempData();
                        }

                    }
                }


            }
        } while (frontier.Count > 0);


        return results;
    }

    /// <summary>
    /// Called at the start of every search so that costs, parents and exclusions from the previous
    /// search do not carry over.
    /// </summary>
    public void ClearAllTempSearchData()
    {
        for (int i = 0; i < modifiedNavPositions.Count; i++)
        {
            modifiedNavPositions[i].ClearTempSearchData();
        }
        modifiedNavPositions.Clear();
    }

    /// <summary>
    /// Breadth-first search through pipe nodes from startNode. It stops at the first dequeued node
    /// that meets the outlet condition and returns the path from startNode to that node, or null if
    /// none is reached. Each step must be allowed out of the current node and into the neighbor in
    /// that direction. The step costs the neighbor's ManaPipe.ResistanceValue, so every neighbor
    /// reached here must hold a ManaPipe path structure or the cast throws.
    /// </summary>
    public List<NavData> NavPathToPipeOutlet(NavData startNode, NavSearchConditionManaPipeOutlet searchCondition)
    {
        ClearAllTempSearchData();

        // excludeNode is marked before the search begins, so the search can never enter or pass
        // through it.
        if (null != searchCondition.excludeNode)
        {
            searchCondition.excludeNode.excludeFromSearch = true;
            searchCondition.excludeNode.FlagForTempData();
        }

        bool foundTarget = false;

        List<NavData> frontier = new List<NavData>();
        NavData visittedNavigationNode = null;

        frontier.Add(startNode);

        int neighborCost;
        do
        {
            visittedNavigationNode = frontier[0];
            frontier.Remove(visittedNavigationNode);
            visittedNavigationNode.isInOpenList = false;
            if (searchCondition.MeetsRequirement(visittedNavigationNode))
            {
                // Each found target draws a five-second yellow line and raises
                // ManaPipe.debugHeight by 0.25, so lines from later searches stack above earlier
                // ones.
                Debug.DrawLine(startNode.transform.position + new Vector3(0, ManaPipe.debugHeight, 0), visittedNavigationNode.transform.position + new Vector3(0, ManaPipe.debugHeight, 0), Color.yellow, 5);
                ManaPipe.debugHeight += 0.25f;

                foundTarget = true;
                break;
            }
            for (int i = 0; i < 4; i++)
            {
                NavData neighborNode = visittedNavigationNode.navNeighbors[i];
                // The current node's search parent is skipped so the search never steps straight
                // back the way it came.
                if (null == neighborNode
                  || neighborNode == visittedNavigationNode.searchParent
                  || neighborNode.excludeFromSearch) {
                  continue;
                                          }


                    if (!visittedNavigationNode.IsNavigableDirectionOut(i)) {
                      continue;
                        }
                        if (!neighborNode.IsNavigableDirectionIn(i)) {
                          continue;
                            }
                        ManaPipe visitedNeighborPipe = (ManaPipe)neighborNode.GetPathStructure();

                        neighborCost = visitedNeighborPipe.ResistanceValue();
                        ManaPipe.QueueDebug(visittedNavigationNode, neighborNode, Color.white);
                        var costSoFar = visittedNavigationNode.costFromStart + neighborCost;


                        if (neighborNode.costFromStart == 0)
                        {
                            neighborNode.costFromStart = costSoFar;
                            neighborNode.searchParent = visittedNavigationNode;
                            frontier.Add(neighborNode);
                            neighborNode.isInOpenList = true;
                            neighborNode.FlagForTempData();
                        }
                        else
                        {
                            if (costSoFar < neighborNode.costFromStart)
                            {
                                neighborNode.costFromStart = costSoFar;
                                neighborNode.searchParent = visittedNavigationNode;
                                if (useDebugText)
                                {
                                    neighborNode.UpdateDebugText();
                                }
                                if (!neighborNode.isInOpenList)
                                {
                                    frontier.Add(neighborNode);
                                    neighborNode.isInOpenList = true;
                                    neighborNode.FlagForTempData();
                                }
                            }
                        }

            }
        } while (frontier.Count > 0);

        if (!foundTarget)
        {
            return null;
        }
        if (visittedNavigationNode == null)
        {
            Debug.LogError("FINAL MATCHING NODE WAS NULL");
            return null;
        }
        // search backwards to define best path
        List<NavData> bestPath = new List<NavData>();
        // Builds the path by walking searchParent links back from the matched node and inserting
        // each node at the front. It stops on reaching startNode or on a null parent, so the
        // result runs from the start to the goal.
        bestPath.Insert(0, visittedNavigationNode);
        if (null == visittedNavigationNode.searchParent)
        {
            Debug.LogError("FINAL TARGET NODE DID NOT HAVE A SEARCH PARENT! PROBABLY SOURCE OF NULL PATH NODES");
        }
        do
        {
            if (null == visittedNavigationNode)
            {
                break;
            }
            visittedNavigationNode = visittedNavigationNode.searchParent;
            if (null == visittedNavigationNode)
            {
                break;
            }
            ManaPipe.QueueDebug(visittedNavigationNode, visittedNavigationNode.searchParent, Color.blue);

            bestPath.Insert(0, visittedNavigationNode);
        } while (visittedNavigationNode != startNode);

        return bestPath;
    }

    public void DebugDrawPartialConnection(Vector3 start, Vector3 end, Color color, float progress)
    {
        Debug.DrawLine(start, Vector3.Lerp(start, end, progress), color, 4);
    }

    /// <summary>
    /// Best-first search that always expands the frontier node with the lowest costFromStart plus
    /// costToGoal. It returns the node list from startNode to the first node that meets the
    /// condition. It returns null when nothing is found, when the start is null or equal to the
    /// target, or when safetyCount reaches its cap.
    /// </summary>
    public List<NavData> NavPathWithCondition(NavData startNode, NavSearchCondition searchCondition, ItemAgent agent)
    {
        ClearAllTempSearchData();

        if (null == startNode)
        {
            Debug.LogError("no start node:" + agent + " " + searchCondition);
            return null;
        }

        NavData endNode = searchCondition.targetNode;
        if (startNode == endNode)
        {
            Debug.LogError("start node is end node!");
            return null;
        }


        if (null != agent)
        {
            // Obstructions this agent has already run into are excluded from the search. The
            // target is re-enabled afterwards, so it stays reachable even if it appears in that
            // list.
            for (int i = 0; i < agent.encounteredObstructions.Count; i++)
            {
                NavData n = agent.encounteredObstructions[i];
                n.excludeFromSearch = true;
                n.FlagForTempData();
            }
        }

        if (null != endNode)
        {
            endNode.excludeFromSearch = false;
        }

        // When the start already meets the condition, the result is a one-node list and no search
        // is run.
        if (searchCondition.MeetsRequirement(startNode))
        {
            Debug.LogWarning("Search hit on start node! probably ok");
            List<NavData> basicResult = new List<NavData>();
            basicResult.Add(startNode);
            return basicResult;
        }

        // When the search starts on a building-obstructed node, that building's foundation
        // positions are treated as walkable through OverrideIsWalkable. The list is written into
        // the condition object passed in, so it stays on that object after the call.
        if (startNode.isBuildingObstructed) {

          Building b = startNode.GetBuilding();
          if (null != b) {

            searchCondition.overrideIsWalkablePositions = Building.FoundationPositions(b.type, startNode.position, b.facingDir);

          }


        }

        bool foundTarget = false;
        List<NavData> frontier = new List<NavData>();


        NavData visittedNavigationNode = null;

        frontier.Add(startNode);




        do
        {

            safetyCount++;
            if (safetyCount >= 5000)
            {
                if (null != agent)
                {
                    Debug.LogError("PATH SEARCH TOOK TOO LONG!! " + startNode + " to " + searchCondition + " state " + agent.moveState);

                }
                if (null != searchCondition.targetNode)
                {
                    Debug.DrawLine(startNode.position.WorldVector + Vector3.up, searchCondition.targetNode.position.WorldVector + Vector3.up, Color.magenta, 5);
                }
                return null;
            }

            // Nodes are chosen by cost so far plus the estimate. For example, a node at 12 + 8 =
            // 20 is taken before one at 15 + 7 = 22.
            visittedNavigationNode = LowestScoreNode(frontier, agent);
            frontier.Remove(visittedNavigationNode);
            visittedNavigationNode.isInOpenList = false;

            if (printNavSearchDebug)
            {

                Debug.DrawLine(visittedNavigationNode.transform.position, visittedNavigationNode.transform.position + Vector3.up, Color.cyan, 5);
            }


            if (searchCondition.MeetsRequirement(visittedNavigationNode))
            {
                foundTarget = true;
                break;
            }
            NavData activeSearchNeighbor = null;
            for (int i = 0; i < 4; i++)
            {

                if (printNavSearchDebug)
                {
                    DebugDrawPartialConnection(visittedNavigationNode.DebugVector(), (visittedNavigationNode.position.WorldVector + GridPos.VectorForBlockDir(i)), Color.white, 0.75f);
                }
                activeSearchNeighbor = null;

                // Agents that use sub-paths take the sub-node neighbor in this direction when
                // there is one, and fall back to the regular neighbor otherwise.
                if (null != agent && agent.useSubPaths)
                {
                    if (detailedDebug)
                    {
                        Debug.Log(" check sub path");
                    }

                    activeSearchNeighbor = visittedNavigationNode.subNodeNeighbors[i];
                }

                if (null == activeSearchNeighbor)
                {
                    if (detailedDebug)
                    {
                        Debug.Log(" check regular path");
                    }

                    activeSearchNeighbor = visittedNavigationNode.navNeighbors[i];
                }

                if (null == activeSearchNeighbor)
                {
                    if (detailedDebug)
                    {
                        Debug.Log(" no node found");
                    }
                    continue;
                }

                // make and exception for the target node to not be screened off by this check!
                bool mustCheckDirection = true;
                // Direction rules are skipped for a neighbor that already meets the condition and
                // for workers entering rail nodes; every other step must be allowed out of the
                // current node and into the neighbor.
                if (searchCondition.MeetsRequirement(activeSearchNeighbor))
                {
                    mustCheckDirection = false;
                }

                if (null != agent && agent.type == ItemType.Worker && activeSearchNeighbor.navPathType == NavPathType.Rail) {
                  mustCheckDirection = false;
                }

                if (mustCheckDirection) {
                    if (!visittedNavigationNode.IsNavigableDirectionOut(i)) {

                      if (printNavSearchDebug)
                      {
                          Debug.DrawLine(visittedNavigationNode.DebugVector(), activeSearchNeighbor.DebugVector(), Color.magenta, 5);
                      }
                      continue;
                    }
                        if (!activeSearchNeighbor.IsNavigableDirectionIn(i)) {
                          if (printNavSearchDebug)
                          {

                              DebugDrawPartialConnection(visittedNavigationNode.DebugVector(), activeSearchNeighbor.DebugVector(), Color.magenta, 0.8f);
                          }
                          continue;
                        }
                }

                        // An occupied neighbor other than the target is skipped when
                        // excludeOccupied is set or when its occupant is idle. A moving occupant
                        // does not block the step.
                        if (activeSearchNeighbor.isOccupied && activeSearchNeighbor != searchCondition.targetNode)
                        {
                            if (searchCondition.excludeOccupied)
                            {
                                continue;
                            }

                            if (activeSearchNeighbor.occupyingAgent.moveState == MoveState.Idle &&
                                activeSearchNeighbor != searchCondition.targetNode)
                            {
                                continue;
                            }
                        }
                        if (searchCondition.maxBlockDistance > 0)
                        {
                            if (activeSearchNeighbor.position.BlockDistance(startNode.position) > searchCondition.maxBlockDistance)
                            {
                                Debug.DrawLine(startNode.position.WorldVector, activeSearchNeighbor.position.WorldVector, Color.red);

                                activeSearchNeighbor.excludeFromSearch = true;
                                activeSearchNeighbor.FlagForTempData();

                                continue;
                            }
                        }

                        // A neighbor can be entered if it is walkable for the agent, meets the
                        // condition, is in a terrain-agnostic search, or is in the override
                        // positions. Even then, an excluded node is rejected.
                        if (activeSearchNeighbor.IsPotentiallyWalkable(agent) || searchCondition.MeetsRequirement(activeSearchNeighbor) || searchCondition.terrainAgnostic || searchCondition.OverrideIsWalkable(activeSearchNeighbor))
                        {
                            if (activeSearchNeighbor.excludeFromSearch)
                            {
                                continue;
                            }

                            int neighborCost;
                            // Terrain-agnostic searches cost every step 1; otherwise the
                            // neighbor's MovementCost for this agent and direction is used.
                            if (searchCondition.terrainAgnostic)
                            {
                                neighborCost = 1;
                            }
                            else
                            {
                                neighborCost = activeSearchNeighbor.MovementCost(agent, i);
                            }

                            var costSoFar = visittedNavigationNode.costFromStart + neighborCost;

                            // On the first visit, the estimate to endNode is computed once and
                            // stored. Later cheaper routes update only costFromStart and the
                            // parent, not the estimate.
                            if (activeSearchNeighbor.costFromStart == 0)
                            {
                                activeSearchNeighbor.costFromStart = costSoFar;
                                activeSearchNeighbor.costToGoal = activeSearchNeighbor.GuessCostToTarget(endNode, startNode, agent);
                                activeSearchNeighbor.searchParent = visittedNavigationNode;
                                if (useDebugText) {
                                  activeSearchNeighbor.UpdateDebugText();
                                }
                                frontier.Add(activeSearchNeighbor);
                                activeSearchNeighbor.isInOpenList = true;
                                activeSearchNeighbor.FlagForTempData();
                                if (printNavSearchDebug)
                                {
                                    DebugDrawPartialConnection(visittedNavigationNode.transform.position + new Vector3(0, 0.5f, 0), activeSearchNeighbor.transform.position + new Vector3(0, 0.6f, 0), Color.yellow, 0.8f);
                                }

                            }
                            else
                            {
                                if (costSoFar < activeSearchNeighbor.costFromStart)
                                {
                                    activeSearchNeighbor.costFromStart = costSoFar;
                                    activeSearchNeighbor.searchParent = visittedNavigationNode;
                                    if (useDebugText)
                                    {
                                        activeSearchNeighbor.UpdateDebugText();
                                    }
                                    if (!activeSearchNeighbor.isInOpenList)
                                    {
                                        frontier.Add(activeSearchNeighbor);
                                        activeSearchNeighbor.isInOpenList = true;
                                        activeSearchNeighbor.FlagForTempData();
                                    }


                                    if (printNavSearchDebug)
                                    {
                                        DebugDrawPartialConnection(visittedNavigationNode.transform.position + new Vector3(0, 0.5f, 0), activeSearchNeighbor.transform.position + new Vector3(0, 0.6f, 0), Color.yellow, 0.8f);
                                    }
                                }
                            }

                        }
                    }
                



        } while (frontier.Count > 0);

        if (!foundTarget)
        {
            return null;
        }
        if (visittedNavigationNode == null)
        {
            Debug.LogError("FINAL MATCHING NODE WAS NULL");
            return null;
        }
        // search backwards to define best path
        List<NavData> bestPath = new List<NavData>();
        // Walks searchParent links back to startNode in the same way as the pipe search. A null
        // parent is logged with context and inserted as it is, and the loop then stops at the null
        // check on the next pass.
        bestPath.Insert(0, visittedNavigationNode);
        if (null == visittedNavigationNode.searchParent)
        {
            Debug.LogError("FINAL TARGET NODE DID NOT HAVE A SEARCH PARENT! PROBABLY SOURCE OF NULL PATH NODES");
        }
        do
        {
            if (null == visittedNavigationNode)
            {
                break;
            }
            visittedNavigationNode = visittedNavigationNode.searchParent;
            if (null == visittedNavigationNode)
            {
                Debug.LogError("INSERTING NULL NODE INTO PATH. cur length " + bestPath.Count);
                Debug.Log("    was seeking from " + startNode + " via " + searchCondition);
                Debug.Log("    prev node, missing search parent: " + bestPath[bestPath.Count - 1]);
            }


            bestPath.Insert(0, visittedNavigationNode);
        } while (visittedNavigationNode != startNode);

        return bestPath;
    }

    /// <summary>
    /// Walks the path from its first node and returns the last node of the leading run whose
    /// resourceItem matches seekItemType. If nodes 0 and 1 match and node 2 does not, node 1 is
    /// returned. The result is null when node 0 does not match, and also when every node matches.
    /// </summary>
    public static NavData TargetResourceNodeInPath(List<NavData> path, ItemType seekItemType)
    {
        NavData resourceNode = null;
        for (int i = 0; i < path.Count; i++)
        {
            NavData node = path[i];
            if (node.resourceItem == ItemType.None || !Item.MatchesFilter(node.resourceItem, seekItemType))
            {
                return resourceNode;
            }

            resourceNode = node;
        }
        return null;
    }

    /// <summary>
    /// Linear scan over the frontier. On a tie the node earlier in the list is kept, and an empty
    /// list returns null.
    /// </summary>
    private NavData LowestScoreNode(List<NavData> testList, ItemAgent agent)
    {
        int lowestScore = -1;

        NavData lowestNode = null;
        for (int i = 0; i < testList.Count; i++)
        {
            NavData n = testList[i];
            int score = n.costFromStart + n.costToGoal;

            if (lowestScore == -1 || score < lowestScore)
            {
                lowestScore = score;
                lowestNode = n;
            }
        }

        return lowestNode;
    }

    /// <summary>
    /// Returns startNode at once if it is a safe idle node, without checking whether it is
    /// occupied. Otherwise it searches for an unoccupied safe idle node walkable for the agent's
    /// type and returns the last node of that path, or null.
    /// </summary>
    public NavData ClosestIdleNode(ItemAgent agent, NavData startNode)
    {
        NavSearchCondition searchCondition = new NavSearchCondition();
        searchCondition.idleSpaceFlag = true;
        searchCondition.agentWalkabilityFilter = agent.type;

        if (startNode.IsSafeIdleNode())
        {
            return startNode;
        }

        List<NavData> path = Instance.NavPathWithCondition(startNode, searchCondition, agent);
        if (path != null && path.Count > 0)
        {
            return path[path.Count - 1];
        }
        return null;
    }

    /// <summary>
    /// Output is "Count:N;" followed by each position's string and a comma, including a trailing
    /// comma; a null list gives "Empty".
    /// </summary>
    public static string PrintedNavList(List<NavData> list)
    {
        if (null == list)
        {
            return "Empty";
        }
        StringBuilder sb = new StringBuilder();
        sb.Append("Count:" + list.Count + ";");
        foreach (NavData entry in list)
        {
            sb.Append(entry.position.ToString());
            sb.Append(",");
        }
        return sb.ToString();
    }
}

/// <summary>
/// Parameters for one search. A field left at its default value (zero, null, None or false)
/// switches off that test or limit.
/// </summary>
public class NavSearchCondition
{
    public NavData targetNode;
    public int maxBlockDistance;
    public int maxBlockRadius;
    public int maxPathCost;
    public bool excludeOccupied;
    public ItemType seekResourceType;
    public ItemType agentHarvestFilter;
    public StructureType seekStructureType;
    public bool terrainAgnostic;
    public bool idleSpaceFlag;
    public ItemType agentWalkabilityFilter;

    public bool isBlockedByIdleOccupied;
    public bool matchByDefault;

    /// <summary>
    /// Positions treated as walkable whatever their terrain. NavPathWithCondition fills this when
    /// the search starts on a building-obstructed node.
    /// </summary>
    public List<GridPos> overrideIsWalkablePositions;


    public NavSearchCondition()
    {

    }
    /// <summary>
    /// Runs its tests in a fixed order, and the first one that decides wins. First, when the game
    /// allows exchange anywhere on a building, a node on the target's building matches. Next, a
    /// node the walkability filter rejects fails. A node holding the sought structure matches,
    /// except a seed-filtered structure that already has an item source. A matching, harvestable
    /// resource matches if it is grown and fails if not. After that, with a target set, only the
    /// target or its sub-nodes match; otherwise idleSpaceFlag requires an unoccupied safe idle
    /// node; otherwise matchByDefault is returned.
    /// </summary>
    public virtual bool MeetsRequirement(NavData testNode)
    {

      if (null != targetNode && GameManager.agentsCanExchangeAnywhereOnBuilding) {
        if (targetNode.parentBlock != null && null != targetNode.parentBlock.building) {
          Building targetBuilding = targetNode.parentBlock.building;
          if (testNode.parentBlock != null && testNode.parentBlock.obstructingBuilding == targetBuilding) {
            return true;
          }
        }
      }

      if (agentWalkabilityFilter != ItemType.None)
      {
          if (!testNode.IsPotentiallyWalkable(agentWalkabilityFilter))
          {
              return false;
          }
      }

      if (seekStructureType != StructureType.None){
        Structure s = testNode.GetStructure();
        if (null != s && s.type == seekStructureType) {
          if (Item.IsSeedFilter(s.ItemFilter())) {
            if (null == s.block.itemSource) {
              return true;
            }
            return false;
          } else {
            return true;
          }
        }
      }

        if (seekResourceType != ItemType.None)
        {
            if (testNode.resourceItem != ItemType.None && Item.MatchesFilter(testNode.resourceItem, seekResourceType))
            {
                // A resource that matches seekResourceType but not agentHarvestFilter does not
                // decide the result here; it falls through to the target and idle checks.
                if (Item.MatchesFilter(testNode.resourceItem, agentHarvestFilter))
                {
                    // check if grown
                    ItemSource s = testNode.GetItemSource();
                    if (null != s && !s.IsGrown())
                    {
                        return false;
                    }

                            return true;

                }

            }

        }

        if (null != targetNode)
        {
          if (testNode.isSubNode && testNode.parentNode == targetNode) {
            return true;
          }
            return testNode == targetNode;
        }
        if (idleSpaceFlag)
        {
            return (!testNode.isOccupied && testNode.IsSafeIdleNode());
        }

        return matchByDefault;

    }

    /// <summary>
    /// Prints only the fields that are set. maxBlockRadius, maxPathCost, the idle flags and the
    /// walkability filter are never included.
    /// </summary>
    public override string ToString() {

      StringBuilder sb = new StringBuilder("Search Condition:");
      if (excludeOccupied) {
        sb.AppendFormat("[Exclude Obs]");
      }
      if (seekResourceType != ItemType.None) {
        sb.AppendFormat(" Res:{0}", seekResourceType);
      }
      if (agentHarvestFilter != ItemType.None) {
        sb.AppendFormat(" Hv:{0}", agentHarvestFilter);
      }
      if (maxBlockDistance > 0) {
        sb.AppendFormat(" Dist:{0}", maxBlockDistance);
      }
      if (seekStructureType != StructureType.None) {
        sb.AppendFormat(" Str:{0}", seekStructureType);
      }

      if (targetNode != null) {
        sb.AppendFormat(" Node:{0}", targetNode);
      }



      return sb.ToString();

    }

    /// <summary>
    /// Does a linear Contains over the list and returns false when no override positions are set.
    /// </summary>
    public bool OverrideIsWalkable(NavData testNode) {
      return (overrideIsWalkablePositions != null && overrideIsWalkablePositions.Contains(testNode.position));
    }

}
