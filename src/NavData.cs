/*
 * Per-cell navigation node for agent pathfinding: it derives edge and corner heights for its grid
 * cell from the terrain column and any structure on the block, links itself to reachable neighbors
 * in each direction, and holds the per-search A* fields (open-list flag, costs, parent). Attribute
 * calculation runs through CalcLocalBlockAttributes, which fetches parentBlock, then foundations,
 * nav edges and slopes in that order. CalcMatchingNeighbors reads the neighbors' globalNavEdges
 * and subNodes, so the links are only right once those are current. FootPath and Road nodes own
 * four child sub nodes whose heights and positions are read from the parent's corners and edges,
 * so the parent must be recalculated before CalcLocalSubNodeAttributes. A search registers every
 * touched node with NavManager through FlagForTempData, and ClearTempSearchData later resets each
 * one.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[SelectionBase]
public class NavData : MonoBehaviour {
    /// <summary>
    /// Set in CalcLocalBlockAttributes when the block has an obstructingBuilding; it makes
    /// IsPotentiallyWalkable false for every agent type.
    /// </summary>
    public bool isBuildingObstructed;
    public bool isOccupied;
    /// <summary>
    /// True when either the block's structure or its path structure counts as a destructable
    /// obstacle. CanDestroyObstacles is false for every type, so this blocks all agents.
    /// </summary>
    public bool isBlockedByDestructable;
    public ItemConveyor occupyingAgent;
    public GridPos position;
    /// <summary>
    /// Reachable node in each direction, indexed 0..dirMax-1, as found by CalcAgentPathNeighbor; an
    /// entry may sit one or two layers up or down from this cell.
    /// </summary>
    public NavData [] navNeighbors;
    /// <summary>
    /// Subset of navNeighbors whose navPathType equals this node's and whose direction passes
    /// IsCompatiblePathDir. Entries are null otherwise, and numMatchingNeighbors counts the
    /// non-null ones.
    /// </summary>
    public NavData [] matchingPathNeighbors;
    /// <summary>
    /// Links into neighboring sub nodes. On a plain node only cardinal entries are filled; on a sub
    /// node these also hold the links inside the parent tile.
    /// </summary>
    public NavData [] subNodeNeighbors;
    /// <summary>
    /// Four child nodes, present only on top-level FootPath and Road nodes and null otherwise.
    /// ClearTempSearchData indexes entries 0..3 directly.
    /// </summary>
    public NavData [] subNodes;
    public NavPathType navPathType;
    public NavModifier navModifier;
    public GroundFillState pathFillState;
    public GroundFillState supportFillState;
    public ItemType resourceItem;
    public OffsetType navOffset;
    public StructureType overlayStructure;
    public List<NavData> nextPathNodes;  // for one ways and conveyor belts
    public List<SensorStructure> sensors;
    /// <summary>
    /// Sub nodes are recognised only by having a parentNode; CreateSubNode sets it.
    /// </summary>
    public bool isSubNode { get { return null != parentNode; } }
    /// <summary>
    /// Terrain edge heights clamped into this layer's band; sub nodes leave these at zero.
    /// </summary>
    public float[] globalFoundationEdges;
    /// <summary>
    /// World height at each edge where an agent crosses to the neighbor in that direction. A
    /// neighbor connects only when its opposite edge is within 0.25 of this value.
    /// </summary>
    public float[] globalNavEdges;
    /// <summary>
    /// Corner heights, used by HeightForLocalCoordinate to interpolate sub-node heights; corner
    /// entries on sub nodes are zero.
    /// </summary>
    public float[] globalNavCorners;
    /// <summary>
    /// Each edge height minus pathNavCenter, the midpoint between the lowest and highest edge.
    /// </summary>
    public float[] pathSlopes;
    public float pathNavCenter;
    /// <summary>
    /// Direction set by the block's scene data, or -1 when there is none. Conveyor and mana pipe
    /// links in CalcMatchingNeighbors read it.
    /// </summary>
    public int specifiedOneWayDirection;
    /// <summary>
    /// Direction that drives isOneWay and the directional checks; -1 means two-way.
    /// </summary>
    public int derivedOneWayDirection;
    /// <summary>
    /// Guards against adding this node twice to NavManager's modified list during one search.
    /// </summary>
    private bool flagForTempDataClear;
    public bool excludeFromSearch;
    public bool isInOpenList;
    /// <summary>
    /// Search cost so far and heuristic estimate. Any value above zero makes HasTempSearchData
    /// report leftover state.
    /// </summary>
    public int costFromStart;
    public int costToGoal;
    public NavData searchParent;
    public TextMesh debugMesh;
    public NavDebug debugNode;
    public NavData parentNode;
    public int subNodeIndex;
    /// <summary>
    /// Four matches the number of entries CheckSubNodeState and ClearTempSearchData handle.
    /// </summary>
    public static int subNodeMax = 4;
    public int numMatchingNeighbors;
    /// <summary>
    /// Excluded from Unity serialization; it is looked up again in CalcLocalBlockAttributes and
    /// copied into sub nodes at creation.
    /// </summary>
    [System.NonSerialized] public Block parentBlock;

    /// <summary>
    /// Allocates the per-direction arrays before any calculation writes to them, and sets both
    /// one-way directions to the -1 "none" value. Disabling the component stops Unity from calling
    /// its per-frame callbacks.
    /// </summary>
    void Awake() {
        navNeighbors = new NavData[GridData.dirMax];
        matchingPathNeighbors = new NavData[GridData.dirMax];
        subNodeNeighbors = new NavData[GridData.dirMax];
        globalFoundationEdges = new float[GridData.dirMax];
        globalNavEdges = new float[GridData.dirMax];
        globalNavCorners = new float[GridData.dirMax];
        pathSlopes = new float [GridData.dirMax];
        enabled = false;
        numMatchingNeighbors = 0;
        derivedOneWayDirection = -1;
        specifiedOneWayDirection = -1;
    }

    /// <summary>
    /// Registers this node once per search so the manager can reset it afterwards. The flag stays
    /// set until ClearTempSearchData clears it, which lets the node be registered again in the next
    /// search.
    /// </summary>
    public void FlagForTempData() {
        if (flagForTempDataClear)
            return;
        NavManager.Instance.modifiedNavPositions.Add(this);
        flagForTempDataClear = true;
    }

    /// <summary>
    /// True when any search field differs from the state ClearTempSearchData leaves behind.
    /// </summary>
    public bool HasTempSearchData() {
        return excludeFromSearch || isInOpenList || costFromStart > 0 || costToGoal > 0 || null != searchParent || flagForTempDataClear;
    }

    /// <summary>
    /// Returns the node to its pre-search state and clears its debug output.
    /// </summary>
    public void ClearTempSearchData() {
        excludeFromSearch = false;
        isInOpenList = false;
        costFromStart = 0;
        costToGoal = 0;
        searchParent = null;
        flagForTempDataClear = false;
        if(null != debugNode) {
            debugNode.assessments.Clear();
        }
        if (NavManager.Instance.useDebugText)
            ClearDebugText();
        // Sub nodes are not reset on their own here. Clearing a parent also clears its four
        // children, so children a search touched are reset along with the parent.
        if( !isSubNode && null != subNodes ) {
            subNodes[0].ClearTempSearchData();
            subNodes[1].ClearTempSearchData();
            subNodes[2].ClearTempSearchData();
            subNodes[3].ClearTempSearchData();
        }
    }

    /// <summary>
    /// Draws a short stub 40% of the way toward each linked node. The color follows a priority
    /// order: occupied beats water, and water beats obstruction. Links to sub nodes are drawn in
    /// cyan.
    /// </summary>
    public void UpdateDebugLines() {
        Color debugColor;
        if (isOccupied) {
            debugColor = Color.yellow;
        } else if (resourceItem == ItemType.Water) {
            debugColor = Color.cyan;
        } else if (isBuildingObstructed) {
            debugColor = Color.red;
        } else {
            debugColor = Color.green;
        }
        var debugOffsetY = new Vector3(0, 0.1f, 0);
        Vector3 ourPos = transform.position + debugOffsetY;
        for (int dir = 0; dir < GridData.dirMax; dir++) {
            NavData neighbor = navNeighbors[dir];
            if (null != neighbor) {
                Vector3 movement = (neighbor.transform.position - ourPos) * 0.4f;
                Debug.DrawLine(ourPos, ourPos + movement, debugColor);
            }
            NavData neighborSub = subNodeNeighbors[dir];
            if (null != neighborSub) {
                Vector3 movement = (neighborSub.transform.position - ourPos) * 0.4f;
                Debug.DrawLine(ourPos, ourPos + movement, Color.cyan);
            }
        }
    }

    /// <summary>
    /// Creates the TextMesh on first use, then shows "costFromStart-costToGoal". Sub-node labels
    /// are stacked above the parent's 0.3 offset: for example, index 3 sits at 0.4 + 0.1 * 3 = 0.7.
    /// </summary>
    public void UpdateDebugText() {
        if (null == debugMesh) {
            var textObject = new GameObject();
            textObject.transform.parent = transform;
            float yOffset = 0.3f;
            if (isSubNode) {
                yOffset = 0.4f + 0.1f * subNodeIndex;
            }
            textObject.transform.localPosition = new Vector3(0, yOffset, 0);
            textObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            debugMesh = textObject.AddComponent<TextMesh>();
            debugMesh.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            debugMesh.fontSize = 20;
            debugMesh.alignment = TextAlignment.Center;
            debugMesh.anchor = TextAnchor.MiddleCenter;
            debugMesh.color = Color.black;
        }
        debugMesh.text = costFromStart + "-" + costToGoal;
        if(null != debugNode) {
            debugNode.assessments.Add(costFromStart + "-" + costToGoal);
        }
    }

    public void ClearDebugText() {
        if (null != debugMesh) {
            debugMesh.text = string.Empty;
        }
    }

    /// <summary>
    /// Resets geometry, links and one-way state to the values Awake sets.
    /// </summary>
    private void Clear() {
        navPathType = NavPathType.None;
        navModifier = NavModifier.None;
        navOffset = OffsetType.None;
        for (int dir = 0; dir < GridData.dirMax; dir++) {
            globalFoundationEdges[dir] = 0;
            globalNavEdges[dir] = 0;
            globalNavCorners[dir] = 0;
            navNeighbors[dir] = null;
            matchingPathNeighbors[dir] = null;
            pathSlopes[dir] = 0;
            subNodeNeighbors[dir] = null;
        }
        numMatchingNeighbors = 0;
        pathNavCenter = 0;
        derivedOneWayDirection = -1;
        specifiedOneWayDirection = -1;
    }

    public NavData GetPath(int dirInt) {
        return navNeighbors [dirInt];
    }

    // Defines the preferred direction of oneway paths.
    // Note one ways will also connect to paths in the "wrong direction" but
    // won't go any futher in that direction.  
    public bool isOneWay { get { return -1 != derivedOneWayDirection; } }
    // paths set to one way by scene data.  This will always generate a connection whenever
    // paths are connected regardless of the neighbors
    public bool isFixedOneWay { get { return -1 != specifiedOneWayDirection; } }

    /// <summary>
    /// Each sub node reads its parent's corners and edges, so call this only after the parent's
    /// CalcLocalBlockAttributes.
    /// </summary>
    public void CalcLocalSubNodeAttributes() {
        if (null == subNodes) {
            return;
        }
        for (int nodeIndex = 0; nodeIndex < subNodes.Length; nodeIndex++) {
            NavData subNode = subNodes[nodeIndex];
            subNode.CalcLocalBlockAttributes();
        }
    }

    /// <summary>
    /// Recomputes heights, blocking flags, path type, resource and world placement from the block
    /// at this position. parentBlock must be fetched first because CalcNavEdges reads it through
    /// GetStructure and the mana pipe check. CalcPathSlopes must run after CalcNavEdges.
    /// </summary>
    public void CalcLocalBlockAttributes() {
        parentBlock = BlockManager.Instance.GetBlock(position);
        CalcFoundations();
        CalcNavEdges();
        CalcPathSlopes();
        var block = this.parentBlock;
        // Flags are reset before the block checks so values from an earlier block do not persist.
        isBlockedByDestructable = false;
        isBuildingObstructed = false;
        overlayStructure = StructureType.None;
        if (null != block) {
            isBuildingObstructed = null != block.obstructingBuilding;
            if(null != block.structure) {
                if (Structure.IsDestructableObstacle(block.structure.type) ) {
                    isBlockedByDestructable = true;
                }
            }
            if (null != block.pathStructure) {
                if (Structure.IsDestructableObstacle(block.pathStructure.type)) {
                    isBlockedByDestructable = true;
                }
            }
            if (null != block.overlayStructure) {
                overlayStructure = block.overlayStructure.type;
            }
            navModifier = block.CurrentNavModifier();
            specifiedOneWayDirection = block.CalcSpecifiedOneWayDirection();
        } else {
            specifiedOneWayDirection = -1;
            derivedOneWayDirection = -1;
            navModifier = NavModifier.None;
            navOffset = OffsetType.None;
            transform.position = BlockManager.CreateVectorForPos(position, OffsetType.TerrainAverage);
        }
        navPathType = Block.GetSummaryNavPathType(position);
        // A WaterBlocked modifier takes priority over any item source on the block.
        if (navModifier == NavModifier.WaterBlocked) {
            resourceItem = ItemType.Water;
        } else if (null != block && null != block.itemSource) {
            resourceItem = block.itemSource.item;
        } else {
            resourceItem = ItemType.None;
        }

        // A structure can override the default terrain-average offset used to place the node.
        navOffset = OffsetType.TerrainAverage;
        if (null != block && null != block.structure) {
            navOffset = Structure.GetNavOffset(block.structure.type);
        }

        // Sub nodes are placed relative to the parent's transform and edges rather than to their
        // own grid position.
        if (isSubNode) {
            transform.position = parentNode.SubNodeVector(subNodeIndex);
        } else {
            transform.position = BlockManager.CreateVectorForPos(position, navOffset);
        }
    }


    /// <summary>
    /// Bilinear interpolation of the four corner heights across a cell whose local x and z run from
    /// -0.5 to 0.5. (+,+) gives corner 0, (+,-) corner 1, (-,-) corner 2 and (-,+) corner 3. For
    /// example, corners 1,0,0,0 at (0.25, 0.25): percentX = percentZ = 0.75, xBase = 0.75, xIncr =
    /// 0, and the result is 0.5625.
    /// </summary>
    public float HeightForLocalCoordinate(float x, float  z) {
        float percentX = Mathf.InverseLerp(-0.5f, 0.5f, x);
        float percentZ = Mathf.InverseLerp(-0.5f, 0.5f, z);
        float xBase = Mathf.Lerp(globalNavCorners[3], globalNavCorners[0], percentX);
        float xIncr = Mathf.Lerp(globalNavCorners[2], globalNavCorners[1], percentX);
        return Mathf.Lerp(xIncr, xBase, percentZ);
    }

    /// <summary>
    /// Sub nodes keep no foundation data of their own. For others, each terrain edge height is
    /// clamped to [y * blockHeight, y * blockHeight + CornerMax], and fill states are read for this
    /// cell and the one below.
    /// </summary>
    public void CalcFoundations() {
        if(isSubNode) {
            return;
        }
        pathFillState = BlockManager.Instance.FillDataForPos(position).fillState;
        supportFillState = BlockManager.Instance.FillDataForPos(position.Down).fillState;
        TerrainColumn terrain = BlockManager.Instance.GetTerrain(position);
        for (int dir = 0; dir < GridData.dirMax; dir++) {
            float terrainHeightRaw = terrain.GlobalEdgeHeight(dir);
            float min = position.y * GridPos.blockHeight;
            globalFoundationEdges[dir] = Mathf.Clamp(terrainHeightRaw, min, min + Ground.CornerMax);
        }
    }

    /// <summary>
    /// A sub node gets one height for every direction, interpolated from the parent's corners at
    /// the sub node's quarter-cell offset. Its corners are zeroed.
    /// </summary>
    public void CalcNavEdges() {
        TerrainColumn terrain = BlockManager.Instance.GetTerrain(position);
        for (int dir = 0; dir < GridData.dirMax; dir++) {
            // note - update the cost func if this changes
            if (isSubNode) {
                var subNodeOffset = OffsetForSubNodeIndex(subNodeIndex);
                globalNavEdges[dir] = parentNode.HeightForLocalCoordinate(subNodeOffset.x, subNodeOffset.z);
                globalNavCorners[dir] = 0;
            } else {
                globalNavEdges[dir] = GlobalNavEdgeForDir(dir, terrain);
                globalNavCorners[dir] = GlobalNavCornerForDir(dir, terrain);
            }
        }
    }

    /// <summary>
    /// Mana pipe cells use a fixed logic-layer height on every edge. A structure raises the edge to
    /// at least its own height plus its world height. Otherwise the terrain height is used, raised
    /// to this layer's floor if it lies below it.
    /// </summary>
    float GlobalNavEdgeForDir(int testDir, TerrainColumn c) {
        if (null != parentBlock && parentBlock.CurrentNavPathType() == NavPathType.ManaPipe) {
            return GridPos.logicHeight;
        }
        float terrainHeightRaw = c.GlobalEdgeHeight(testDir);
        Structure structureOnTile = GetStructure();
        if (null != structureOnTile) {
            // structures always override the min / max min
            float structureHeightRaw = structureOnTile.NavEdgeHeightForWorldDir(testDir) + structureOnTile.worldHeight;
            return Mathf.Max(structureHeightRaw, terrainHeightRaw);
        }

        float min = position.y * GridPos.blockHeight;
        if (terrainHeightRaw >= position.y * GridPos.blockHeight) {
            return terrainHeightRaw;
        }
        return min;
    }

    /// <summary>
    /// Same rules as GlobalNavEdgeForDir, applied to corners. The structure is queried with testDir
    /// + 4, the index DebugDrawHeights also uses for corner positions.
    /// </summary>
    float GlobalNavCornerForDir(int testDir, TerrainColumn c) {
        if (null != parentBlock && parentBlock.CurrentNavPathType() == NavPathType.ManaPipe) {
            return GridPos.logicHeight;
        }
        float terrainHeightRaw = c.GetGlobalCorner(testDir);
        Structure structureOnTile = GetStructure();
        if (null != structureOnTile) {
            // structures always override the min / max min
            float structureHeightRaw = structureOnTile.NavEdgeHeightForWorldDir(testDir + 4) + structureOnTile.worldHeight;
            return Mathf.Max(structureHeightRaw, terrainHeightRaw);
        }

        float min = position.y * GridPos.blockHeight;
        if (terrainHeightRaw >= position.y * GridPos.blockHeight) {
            return terrainHeightRaw;
        }
        return min;
    }

    /// <summary>
    /// Creates four sub nodes when the path type calls for them, or destroys the existing ones when
    /// it no longer does. Either change alters the graph, so agents whose valid paths run through
    /// the affected nodes are queued to recalculate first.
    /// </summary>
    public void CheckSubNodeState() {
        if(ShouldHaveSubNodes()) {
            if( null == subNodes ) {
                subNodes = new NavData[GridData.cardinalMax];
                for (int subNodeIndex = 0; subNodeIndex < GridData.cardinalMax; subNodeIndex++) {
                    CreateSubNode(subNodeIndex);
                }
                QueuePathRecalcIfInAgentPath();
            }
        } else if( null != subNodes ) {
            // cleanup
            if(subNodes.Length > 0) {
                for (int i = 0; i < GridData.cardinalMax; i++) {
                    NavData node = subNodes[i];
                    if(null == node) {
                        continue;
                    }
                    node.QueuePathRecalcIfInAgentPath();
                    if (null != node.debugNode) {
                        // Destroy is deferred by Unity until the end of the frame, so the nodes
                        // still exist for the rest of this frame.
                        Destroy(node.debugNode.gameObject);
                        node.debugNode = null;
                    }
                    Destroy(node.gameObject);
                }
                subNodes = null;
            }
        }
    }

    /// <summary>
    /// Only top-level FootPath and Road nodes get sub nodes, so sub nodes never nest.
    /// </summary>
    public bool ShouldHaveSubNodes() {
        switch (navPathType) {
            case NavPathType.FootPath:
                return !isSubNode;
            case NavPathType.Road:
                return !isSubNode;
            default:
                return false;
        }
    }

    /// <summary>
    /// Internal link between sub nodes of one tile: 1→0, 2→1, 3→2 and 0→3. Together these form a
    /// single loop through the four quadrants.
    /// </summary>
    public int InternalSubNodeOutlet(int subNodeIndex) {
        if(subNodeIndex == 0) {
            return 3;
        } else {
            return subNodeIndex - 1;
        }
    }

    /// <summary>
    /// Which of a neighbor's sub nodes receives a link arriving from direction subNodeIndex: 0→1,
    /// 1→2, 2→3 and 3→0. This is the reverse of InternalSubNodeOutlet.
    /// </summary>
    public int ExternalSubNodeInlet(int subNodeIndex) {
        if(subNodeIndex == 3) {
            return 0;
        } else {
            return subNodeIndex + 1;
        }
    }

    /// <summary>
    /// Built paths match in every direction. On ramp fill states, a direction is rejected when its
    /// edge and the opposite edge are level, so ramps only match along their slope. For example,
    /// with edges 1, 0.5, 0, 0.5, the pair at 0.5 and 0.5 is rejected and the pair at 1 and 0 is
    /// kept.
    /// </summary>
    public bool IsCompatiblePathDir(int dir) {
        switch (navPathType) {
            case NavPathType.FootPath:
                return true;
            case NavPathType.Road:
                return true;
            case NavPathType.ManaPipe:
                return true;
            default:
                break;
        }
        if(pathFillState == GroundFillState.PartialRamp || pathFillState == GroundFillState.SteepRamp) {
            if(
            globalNavEdges[dir] == globalNavEdges[GridData.Inverse(dir)]) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Rebuilds every outgoing link of this node: navNeighbors, matchingPathNeighbors,
    /// subNodeNeighbors, nextPathNodes for conveyors and pipes, and the links of its own sub nodes.
    /// It reads the neighbors' globalNavEdges and subNodes, so those need to be current.
    /// </summary>
    public void CalcMatchingNeighbors() {
        if (null != parentBlock) {
            navModifier = parentBlock.CurrentNavModifier();
        } else {
            navModifier = NavModifier.None;
        }
        numMatchingNeighbors = 0;
        for (int dir = 0; dir < GridData.dirMax; dir++) {
            NavData agentNeighbor = CalcAgentPathNeighbor(dir);
            navNeighbors[dir] = agentNeighbor;
            if (null != agentNeighbor && agentNeighbor.navPathType == navPathType && IsCompatiblePathDir(dir))   {
                matchingPathNeighbors[dir] = agentNeighbor;
                numMatchingNeighbors++;
            } else {
                matchingPathNeighbors[dir] = null;
            }

            // one way subnodes wil connect to the lower level graph as outlets
            // so we don't to worry about adding them as inlets
            if (null == subNodes && dir < GridData.cardinalMax && null != agentNeighbor && null != agentNeighbor.subNodes) {
                subNodeNeighbors[dir] = agentNeighbor.subNodes[ExternalSubNodeInlet(dir)];
            } else {
                subNodeNeighbors[dir] = null;
            }
        }

        // A conveyor feeds at most one node: the matching neighbor in its specified direction.
        if(navPathType == NavPathType.ConveyorBelt) {
            if (null == nextPathNodes) {
                nextPathNodes = new List<NavData>();
            } else {
                nextPathNodes.Clear();
            }
            if (null != matchingPathNeighbors[specifiedOneWayDirection]) {
                nextPathNodes.Add(matchingPathNeighbors[specifiedOneWayDirection]);
            }
        } else if( navPathType == NavPathType.ManaPipe ) {
            if (null == nextPathNodes) {
                nextPathNodes = new List<NavData>();
            } else {
                nextPathNodes.Clear();
            }
            var outgoingList = new List<NavData>();
            for (int i = 0; i < GridData.dirMax; i++) {
                // A pipe with a specified direction considers only that direction. A pipe without
                // one considers every matching neighbor.
                if (specifiedOneWayDirection != -1 && i != specifiedOneWayDirection) {
                    continue;
                }
                NavData possibleNeighbor = matchingPathNeighbors[i];
                if (null != possibleNeighbor) {
                    // A neighbor whose specified direction points back at this node is an inlet
                    // into this pipe, so it is not treated as downstream.
                    if (possibleNeighbor.specifiedOneWayDirection == GridData.Inverse(i)) {
                        // inlets can connect to each other and themself, but they shouldn't flow
                        continue;
                    }
                    outgoingList.Add(matchingPathNeighbors[i]);
                }
            }
            // we linq here because manapipes are generally processed off-frame
            nextPathNodes.AddRange(outgoingList.OrderBy(x => ((ManaPipe)x.parentBlock.pathStructure).distanceFromDiffuser));
        }

        // subnodes always match
        bool attemptTieIn = true;
        if( null != subNodes ) {
            for (int i = 0; i < GridData.cardinalMax; i++) {
                // inward connections in this tile
                NavData subNode = subNodes[i];
                // Each sub node links to the next quadrant in the internal loop, and also to the
                // sub node at Rotate(i), stored under the direction opposite i.
                int exit = InternalSubNodeOutlet(i);
                subNode.subNodeNeighbors[exit] = subNodes[exit];
                if (attemptTieIn) {
                    subNode.subNodeNeighbors[GridData.Inverse(i)] = subNodes[GridData.Rotate(i)];
                }
                // tie in on this side if won't end up connected to a "weird shape"
                NavData neighbor = navNeighbors[i];
                if (null != neighbor) {
                    if (null != neighbor.subNodes) {
                        // neighbor is sub node capable, so we need to match sides with the
                        // sub nodes rather than connect to the full node
                        subNode.subNodeNeighbors[i] = neighbor.subNodes[ExternalSubNodeInlet(i)];
                    } else {
                        subNode.navNeighbors[i] = neighbor;
                    }
                }
                // if we're on the edge of a nav tile, we dont need to check for
                // other tiles adjacent collisions because the nearest neighbor
                // goes towards the center of the tile by design
                if (attemptTieIn) {
                    // Each sub node also faces the direction Rotate(i), so it connects to the
                    // neighbor on that side as well. When that neighbor has sub nodes, the link
                    // goes to its sub node at Rotate(i, -1).
                    int rotatedRight = GridData.Rotate(i);
                    NavData neighborRight = navNeighbors[rotatedRight];
                    // if neighbor tile not configure with sub nodes and
                    // has a compatibile ramrp structure, we need to connect
                    // to it instead
                    if (null != neighborRight) {
                        if (null != neighborRight.subNodes) {
                            // neighbor is sub node capable, so we need to match sides with the
                            // sub nodes rather than connect to the full node
                            int inverseRotate = GridData.Rotate(i, -1);
                            subNode.subNodeNeighbors[rotatedRight] = neighborRight.subNodes[inverseRotate];
                        } else {
                            subNode.navNeighbors[rotatedRight] = neighborRight;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starting max at the world minimum and min at the world maximum guarantees the first edge
    /// replaces both. For example, edges 1, 1, 0, 0 give a center of 0.5 and slopes of 0.5, 0.5,
    /// -0.5 and -0.5.
    /// </summary>
    public void CalcPathSlopes() {
        float maxHeight = GameManager.minWorldY;
        float minHeight = GameManager.maxWorldY;
        for (int dir = 0; dir < GridData.dirMax; dir++) {
            float height = globalNavEdges[dir];
            if (height > maxHeight) {
                maxHeight = height;
            }
            if (height < minHeight) {
                minHeight = height;
            }
        }
        pathNavCenter = (maxHeight + minHeight) * 0.5f;
        for (int dir = 0; dir < GridData.dirMax; dir++) {
            pathSlopes[dir] = globalNavEdges[dir] - pathNavCenter;
        }
    }

    /// <summary>
    /// Clears only the neighbors' links back to this node. This node's own arrays and any sub-node
    /// links are left unchanged.
    /// </summary>
    public void RemoveFromNeighbors() {
        for (int dir = 0; dir < GridData.dirMax; dir++) {
            var testNode = navNeighbors [dir];
            if (null == testNode)
                continue;
            testNode.navNeighbors [GridData.Inverse (dir)] = null;
        }
    }

    /// <summary>
    /// Height of this node's edge that faces back toward a node lying in direction dirInt from it.
    /// </summary>
    public float InverseEdgeHeight(int dirInt) {
        return globalNavEdges[GridData.Inverse(dirInt)];
    }


    /// <summary>
    /// The path type is ignored. The test is strict: edges 0.5 and 0.3 differ by 0.2 and connect,
    /// while 0.5 and 0.25 differ by exactly 0.25 and do not.
    /// </summary>
    public bool IsNavigableHeightDifference(float edge1, float edge2, NavPathType navPathType) {
        // Currently all we support is odd ramp ups and downs
        return (Mathf.Abs(edge1 - edge2) < 0.25f);
    }

    /// <summary>
    /// Outbound traffic from this node in the direction specified.
    /// </summary>
    public bool IsNavigableDirectionOut(int dirInt) {
        // Chutes allow exit in every direction. Pipes follow their pathDirs flags. A one-way node
        // allows exit only along derivedOneWayDirection.
        if( navPathType == NavPathType.Chute) {
            return true;
        }
        // manapipe flow is based on the pathdirs
        if( navPathType == NavPathType.ManaPipe ) {
            ManaPipe pipe = (ManaPipe)GetPathStructure();
            return pipe.pathDirs[dirInt] == 1;
        }

        if (isOneWay && dirInt != derivedOneWayDirection)
            return false;
        return true;
    }

    /// <summary>
    /// Inbound traffic into to this node, note that the value is
    /// the direction moving in.  So moving EAST into a node would
    /// be the same as looking for when this passes in WEST as the
    /// testDir
    /// </summary>
    /// <param name="movementDirectionIntoNode"></param>
    /// <returns></returns>
    public bool IsNavigableDirectionIn(int movementDirectionIntoNode) {
        // Chutes, pipes and rails with an AgentPath structure accept an agent only through an
        // inlet facing the side it enters from, which is the inverse of its movement direction.
        if ( navPathType == NavPathType.Chute || navPathType == NavPathType.ManaPipe || navPathType == NavPathType.Rail) {
            var structure = GetPathStructure();
            if (null != structure) {
                if (structure is AgentPath) {
                    int nodeDir = GridData.Inverse(movementDirectionIntoNode);
                    if (!((AgentPath)structure).HasPathInletFacing(nodeDir)) {
                        return false;
                    }
                }
            }
        }

        // The one way logic below check for one way antiparallel movement where
        // the block is one way but the agent is entering from the disallowed direction
        if (isOneWay && movementDirectionIntoNode == GridData.Inverse(derivedOneWayDirection)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Looks for the neighbor whose facing edge lines up with this edge. It tries the same layer
    /// first, then up or down depending on where the edge sits above this layer's floor. Above 0.5
    /// it tries two layers up; between 0 and 0.5 it tries one up; at or below the floor it tries
    /// one and then two down. For example, an edge at floor + 0.3 checks only the layer above.
    /// </summary>
    public NavData CalcAgentPathNeighbor(int dirInt) {
        float ourHeight = globalNavEdges [dirInt];

        // choose main neighbor
        GridPos testPosition = position.Offset(dirInt);
        NavData neighborNode = NavManager.Instance.GetData(testPosition);

        if (null != neighborNode && IsNavigableHeightDifference(ourHeight, neighborNode.InverseEdgeHeight(dirInt), navPathType))
            return neighborNode;

        float lowerLimitY = position.y * GridPos.blockHeight;
        float heightDiff = ourHeight - lowerLimitY;
        if (heightDiff > 0) {
            if (heightDiff > 0.5f) {
                // 2 blocks up for auto tunnels
                var neighborTwoUp = NavManager.Instance.GetData(testPosition.Up.Up);
                if (null != neighborTwoUp && IsNavigableHeightDifference(ourHeight, neighborTwoUp.InverseEdgeHeight(dirInt), navPathType))
                    return neighborTwoUp;
            } else {
                // 1 block up for terrain climbing
                // we're on the right layer so try up for a ramp hack
                var neighborUp = NavManager.Instance.GetData(testPosition.Up);
                if (null != neighborUp && IsNavigableHeightDifference(ourHeight, neighborUp.InverseEdgeHeight(dirInt), navPathType))
                    return neighborUp;
            }
        } else {
            // 1 block down for terrain descent
            var neighborDown = NavManager.Instance.GetData(testPosition.Down);
            if (null != neighborDown && IsNavigableHeightDifference(ourHeight, neighborDown.InverseEdgeHeight(dirInt), navPathType))
                return neighborDown;
            var neighborTwoDown = NavManager.Instance.GetData(testPosition.Down.Down);
            if (null != neighborTwoDown && IsNavigableHeightDifference(ourHeight, neighborTwoDown.InverseEdgeHeight(dirInt), navPathType))
                return neighborTwoDown;
        }
        // Outside the logic and steam layers, an unmatched direction falls back to the plain
        // terrain link.
        if (position.y != GridPos.logicLayer && position.y != GridPos.steamLayer) {
            return DefaultTerrainNeighbor(dirInt, testPosition.x, testPosition.z);
        }
        return null;
    }

    /// <summary>
    /// Links TerrainGrass only, and only to the node at the lowest block layer of the neighboring
    /// terrain column. Both blocks must qualify for terrain edge connections. The facing edges must
    /// be exactly equal; a mismatch is logged and drawn for 5 seconds, and no link is made.
    /// </summary>
    public NavData DefaultTerrainNeighbor(int dirInt, int x, int z) {
        if (parentBlock != null && !parentBlock.QualifiesForTerrainEdgeConnection()) {
            return null;
        }
        // terrain nodes can be out of sync with the main map because they are managed
        // incrementally, so check default terrain links and put up a warning
        // if they are out of sync, we have a bug
        if (navPathType != NavPathType.TerrainGrass) {
            return null;
        }
        TerrainColumn terrain = BlockManager.Instance.GetTerrain(x, z);
        if(null == terrain) {
            return null;
        }
        var newTestPosition = new GridPos(x, terrain.globalMinBlockY, z);
        NavData neighborNode = NavManager.Instance.GetData(newTestPosition);
        if (null != neighborNode) {
            if (null != neighborNode.parentBlock && !neighborNode.parentBlock.QualifiesForTerrainEdgeConnection()) {
                    return null;
            }
            if (neighborNode.globalNavEdges[GridData.Inverse(dirInt)] == globalNavEdges[dirInt]) {
                return neighborNode;
            } else {
                Debug.Log("Found mismatch at " + position + " dir " + dirInt + " local " + globalNavEdges[dirInt] + " compare " + neighborNode.globalNavEdges[GridData.Inverse(dirInt)]);
                DebugDrawHeights(5);
                neighborNode.DebugDrawHeights(5);
                Debug.DrawLine(position.WorldVector, neighborNode.position.WorldVector, Color.yellow, 5);
            }
        }
        return null;
    }

    /// <summary>
    /// Draws the edge heights as a red loop and the corner heights as a magenta loop, each point
    /// placed 0.4 of a block from the cell center.
    /// </summary>
    public void DebugDrawHeights(float duration) {
        Vector3 pos;
        Vector3 dir;
        for (int edgeDrawIndex = 0; edgeDrawIndex < GridData.dirMax; edgeDrawIndex++) {
            int edgeDirNext = GridData.Rotate(edgeDrawIndex);
            pos = position.WorldVector + GridPos.VectorForBlockDir(edgeDrawIndex) * 0.4f;
            dir = position.WorldVector + GridPos.VectorForBlockDir(edgeDirNext) * 0.4f;
            Debug.DrawLine(new Vector3(pos.x, globalNavEdges[edgeDrawIndex], pos.z), new Vector3(dir.x, globalNavEdges[edgeDirNext], dir.z), Color.red, duration);
        }

        for (int edgeDrawIndex = 0; edgeDrawIndex < GridData.dirMax; edgeDrawIndex++) {
            int edgeDirNext = GridData.Rotate(edgeDrawIndex);
            pos = position.WorldVector + GridPos.VectorForBlockDir(edgeDrawIndex + 4) * 0.4f;
            dir = position.WorldVector + GridPos.VectorForBlockDir(edgeDirNext + 4) * 0.4f;
            Debug.DrawLine(new Vector3(pos.x, globalNavCorners[edgeDrawIndex], pos.z), new Vector3(dir.x, globalNavCorners[edgeDirNext], dir.z), Color.magenta, duration);
        }
    }

    /// <summary>
    /// A null agent has no restrictions, so every node counts as walkable.
    /// </summary>
    public bool IsPotentiallyWalkable(ItemConveyor agent) {
        if(null == agent) {
            return true;
        }
        return IsPotentiallyWalkable(agent.type);
    }

    public bool CanDestroyObstacles(ItemType type) {
        return false;
    }

    /// <summary>
    /// Chutes and conveyor belts are exclusive to PhysicalItemMover in both directions, and mana
    /// pipes are exclusive to ManaPipeItem. For example, a PhysicalItemMover on a Road and a Worker
    /// on a ManaPipe are both rejected.
    /// </summary>
    public static bool IsNavigationCompatible(ItemType agentType, NavPathType pathType) {
        if(pathType == NavPathType.Unwalkable) {
            return false;
        }
        if (agentType == ItemType.PhysicalItemMover || pathType == NavPathType.Chute || pathType == NavPathType.ConveyorBelt) { 
            return (pathType == NavPathType.Chute || pathType == NavPathType.ConveyorBelt) &&
                agentType == ItemType.PhysicalItemMover;
        }
        if(pathType == NavPathType.ManaPipe || agentType == ItemType.ManaPipeItem) {
            return pathType == NavPathType.ManaPipe && agentType == ItemType.ManaPipeItem;
        }
        return true;
    }

    /// <summary>
    /// Rejects blocked nodes, incompatible path types and blocking modifiers for every agent.
    /// Difficult ground is open only to workers. Wagons and harvesters additionally avoid rails and
    /// cliffs. Wagons also avoid resource cells and steep uneven ground.
    /// </summary>
    public bool IsPotentiallyWalkable(ItemType agentType) {
        if (isBuildingObstructed) {
            return false;
        }
        if (isBlockedByDestructable && !CanDestroyObstacles(agentType)) {
            return false;
        }
        if (navModifier == NavModifier.Unwalkable) {
            return false;
        }
        if(navModifier == NavModifier.OverheadBlocked) {
            return false;
        }
        if (navModifier == NavModifier.GateBlocked) {
            return false;
        }
        if(!IsNavigationCompatible(agentType, navPathType)) {
            return false;
        }
        if (navModifier == NavModifier.WaterBlocked ) {
            return false;
        }
        if (navModifier == NavModifier.Difficult && agentType != ItemType.Worker) {
            return false;
        }
        if(agentType == ItemType.Wagon) {
            if (navPathType == NavPathType.Rail) {
                return false;
            }
            if(resourceItem != ItemType.None) {
                return false;           
            }
            if(pathFillState == GroundFillState.CliffBase || pathFillState == GroundFillState.CliffSide || pathFillState == GroundFillState.SteepUneven) {
                return false;
            }
        } else if(agentType == ItemType.Harvester) {
            if(pathFillState == GroundFillState.CliffBase || pathFillState == GroundFillState.CliffSide) {
                return false;
            }
            if (navPathType == NavPathType.Rail) {
                return false;
            }
        } else if( agentType == ItemType.Worker )  {
            if(pathFillState == GroundFillState.CliffBase || pathFillState == GroundFillState.CliffSide) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// With no agent, every step costs 1. A step on a sub node costs half the parent's penalty
    /// under integer division, so a penalty of 3 becomes 1.
    /// </summary>
    public int MovementCost(ItemAgent agent, int dirInt) {
        // note - update the cost func if this changes
        if(null == agent) {
            return 1;
        }
        if(isSubNode) {
            return agent.MovePenaltyForNode(parentNode, dirInt) / 2;
        }
        return agent.MovePenaltyForNode(this, dirInt);
    }

    /// <summary>
    /// Penalises a tested coordinate that lies past the start on the side away from the target. For
    /// example, start 5, target 10: test 3 gets directionalPenalty and test 7 gets 1. When start
    /// equals target, the result is always 1.
    /// </summary>
    int DirectionalPenalty(int start, int target, int test) {
        if((start < target && test < start) || (start > target && test > start)) {
            return NavManager.directionalPenalty;
        }
        return 1;
    }

    /// <summary>
    /// Heuristic over x and z only; height is ignored. With start x=5, target x=10, this node at
    /// x=3 and equal z: ((D + 7) + (1 + 0)) * m, where D is directionalPenalty and m is the agent's
    /// guess penalty. Even at the target the sum is at least 2 * m.
    /// </summary>
    public int GuessCostToTarget(NavData target, NavData start, ItemAgent agent) {
        // note - update the cost func if this changes
        if(null == target || null == agent) {
            return 1;
        }
        GridPos startPos = start.position;
        GridPos targetPos = target.position;
        GridPos testPos = position;

        int dirPenalityH = DirectionalPenalty(startPos.x, targetPos.x, testPos.x);
        int dirPenalityV = DirectionalPenalty(startPos.z, targetPos.z, testPos.z);

        int diffX = Mathf.Abs(targetPos.x - testPos.x);
        int diffZ = Mathf.Abs(targetPos.z - testPos.z);

        int movePentaly = agent.GuessPenaltyForNode(this);

        int guess = ((dirPenalityH + diffX) + ( dirPenalityV + diffZ)) * movePentaly;

        return guess;
    }

    /// <summary>
    /// Sub nodes share their parent's position, so the index is appended to tell them apart.
    /// </summary>
    public string SerializedValue() {
        if(isSubNode) {
            return PositionData.Write(position) + "/" + subNodeIndex;
        } else {
            return PositionData.Write(position);
        }
    }

    public override string ToString() {
        if (isSubNode) {
            return "SubNode " + position + "/" + subNodeIndex;
        }
        return "NavNode " + position;
    }

    /// <summary>
    /// Finds the first direction in navNeighbors that holds other, or -1 if none does. Links in
    /// subNodeNeighbors are not searched.
    /// </summary>
    public int DirTo(NavData other) {
        for (int dir = 0; dir < GridData.dirMax; dir++) {
            if(navNeighbors[dir] == other) {
                return dir;
            }
        }
        return -1;
    }

    /// <summary>
    /// Direction an agent moves from startNode into this node. For sub nodes, the start's sub-node
    /// links are also checked, in the same loop.
    /// </summary>
    public int MovingDirFrom(NavData startNode) {
        if(null == startNode) {
            Debug.LogWarning("null start node");
            return -1;
        }
        for (int dir = 0; dir < GridData.dirMax; dir++) {
            if (isSubNode) {
                if( null != startNode.subNodeNeighbors && startNode.subNodeNeighbors[dir] == this) {
                    return dir;
                }
            }
            if (startNode.navNeighbors[dir] == this) {
                return dir;
            }
        }
        return -1;
    }

    /// <summary>
    /// With an excludeAgent, a node occupied by that agent's own occupiedNode counts as free.
    /// </summary>
    public bool IsOccupied(ItemAgent excludeAgent) {
        if(!isOccupied) {
            return false;
        }
        if(null == excludeAgent) {
            return isOccupied;
        } else {
            // ignore orphan nodes, this is for the case where an agent goes out of bounds
            // we want another agent to be able to pick up that path behind them
            return isOccupied && excludeAgent.occupiedNode != this;
        }
    }

    /// <summary>
    /// Unity runs Awake during AddComponent, so the new node's arrays exist before its fields are
    /// set here. The placement is provisional until CalcLocalBlockAttributes re-places it.
    /// </summary>
    void CreateSubNode( int index) {
        var gameObject = new GameObject();
        var node = gameObject.AddComponent<NavData>();
        gameObject.transform.parent = transform;
        node.parentNode = this;
        node.parentBlock = parentBlock;
        node.position = position;
        node.subNodeIndex = index;
        gameObject.name = "Sub Node " + position + "/" + index;
        node.transform.position = SubNodeVector(index);
        subNodes[index] = node;
    }

    /// <summary>
    /// Places a sub node a quarter cell into its quadrant. Its height is the mean of edges index
    /// and Rotate(index): edges 1 and 0 give 0.5. This can differ from the interpolated height
    /// CalcNavEdges stores for the same sub node.
    /// </summary>
    Vector3 SubNodeVector(int index) {
        Vector3 offset = OffsetForSubNodeIndex(index);
        float height = (globalNavEdges[index] + globalNavEdges[GridData.Rotate(index)]) * 0.5f;
        Vector3 global = transform.position;
        return new Vector3(global.x + offset.x, height, transform.position.z + offset.z);
    }

    /// <summary>
    /// Quadrant per index: 0 (+x,+z), 1 (+x,-z), 2 (-x,-z), 3 (-x,+z). Any other index gives the
    /// cell center.
    /// </summary>
    Vector3 OffsetForSubNodeIndex(int index) {
        float half = 0.25f;
        switch (index) {
            case 0: return new Vector3(half, 0, half);
            case 1: return new Vector3(half, 0, -half);
            case 2: return new Vector3(-half, 0, -half);
            case 3: return new Vector3(-half, 0, half);
            default:
                return Vector3.zero;
        }
    }

    /// <summary>
    /// Only agents with a valid path through this node are queued. If the node was also the target
    /// of an agent's current behavior, the agent is sent to PendingAssess so it picks a new target.
    /// </summary>
    public void QueuePathRecalcIfInAgentPath() {
        for (int i = 0; i < AgentManager.Instance.agents.Count; i++) {
            ItemAgent agent = AgentManager.Instance.agents[i];
            if (agent.IsNodeInPath(this) && agent.pathState == PathfindState.Valid) {
                Debug.Log("Found node " + this + " in agent path " + agent);
                agent.QueuePathRecalc();
                if(null != agent.currentBehavior && agent.currentBehavior.targetNode == this) {
                    Debug.Log("Was target! force full target reassess");
                    agent.moveState = MoveState.PendingAssess;
                }
            }
        }
    }

    /// <summary>
    /// Instantiates the debug prefab once per node, then parents it while keeping its world
    /// position. Sub-node markers are drawn smaller than parent markers.
    /// </summary>
    public void TryAddDebugNode() {
        if (null == debugNode) {
            var gameObject = Instantiate(PrefabManager.Instance.navDataDebugPrefab, transform.position, Quaternion.identity);
            gameObject.name = "Nav " + position;
            debugNode = gameObject.GetComponent<NavDebug>();
            debugNode.LinkData(this);
            if (isSubNode) {
                gameObject.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            } else {
                gameObject.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            }
            gameObject.transform.SetParent(transform, true);
        }
    }

    /// <summary>
    /// Block lookups below return null when no block was found at this position.
    /// </summary>
    public ItemSource GetItemSource() {
        if (parentBlock == null) {
            return null;
        }
        return parentBlock.itemSource;
    }

    public Structure GetOverlayStructure() {
        if (parentBlock == null) {
            return null;
        }
        return parentBlock.overlayStructure;
    }

    public Structure GetPathStructure() {
        if (parentBlock == null) {
            return null;
        }
        return parentBlock.pathStructure;
    }

    public Structure GetNavStructure() {
        if (parentBlock == null) {
            return null;
        }
        return parentBlock.GetNavStructure();
    }

    public Building GetObstructingBuilding() {
        if (parentBlock == null) {
            return null;
        }
        return parentBlock.obstructingBuilding;
    }

    public Building GetBuilding() {
        if (parentBlock == null) {
            return null;
        }
        return parentBlock.building;
    }

    public Structure GetStructure() {
        if (parentBlock == null) {
            return null;
        }
        return parentBlock.structure;
    }

    /// <summary>
    /// Cast by the type field: AgentTrigger sensors get an entered event, and InventorySensor
    /// sensors evaluate the arriving agent's inventory.
    /// </summary>
    public void OnAgentEntered(ItemConveyor agent) {
        if(null != sensors) {
            for(int i = 0; i < sensors.Count; i++) {
                var trigger = sensors[i];
                if(trigger.type == StructureType.AgentTrigger) {
                    ((AgentTrigger)trigger).EvalForOnAgentEntered(agent);
                }
                if(trigger.type == StructureType.InventorySensor) {
                    ((InventorySensor)trigger).EvalInventory(agent.inventory);
                }
            }
        }
    }

    /// <summary>
    /// Only AgentTrigger sensors react to an agent leaving.
    /// </summary>
    public void OnAgentLeft(ItemConveyor agent) {
        if (null != sensors) {
            for (int i = 0; i < sensors.Count; i++) {
                var trigger = sensors[i];
                if (trigger.type == StructureType.AgentTrigger) {
                    ((AgentTrigger)trigger).EvalForOnAgentLeft(agent);
                }
            }
        }
    }

    /// <summary>
    /// Idle agents are kept off sub nodes, off tiles with sub nodes, and off positions with an
    /// access point.
    /// </summary>
    public bool IsSafeIdleNode() {
        if (isSubNode) {
            return false;
        }
        if (null != subNodes) {
            return false;
        }
        bool hasIntersectionSubNodes = null != NavManager.Instance.GetAccessPoint(position);
        if (hasIntersectionSubNodes) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Recursive flood over matchingPathNeighbors that uses the list itself as the visited set.
    /// List.Contains is linear, so the cost grows quadratically with the list size. Intersections
    /// (three or more matches) are not added unless allowed. One-way nodes are added but not
    /// expanded.
    /// </summary>
    public void AddSameLevelConnectedToList(List<NavData> list, bool allowIntersections, bool allowOutlets, bool allowInlets) {
        if (!allowIntersections && numMatchingNeighbors >= 3) {
            // intersection
            return;
        }
        if (list.Contains(this)) {
            return;
        }
        // add to the visited list
        list.Add(this);
        if(derivedOneWayDirection != -1) {
            return;
        }
        
        // check for same height
        for(int i = 0; i < GridData.dirMax; i++) {
            NavData adjacent = matchingPathNeighbors[i];
            // skip null neighbors
            if(null != adjacent) {
                // A fixed one-way neighbor pointing any direction other than i is treated as an
                // inlet. One pointing along i is treated as an outlet.
                if(!allowInlets) {
                    // disallow inlets, skip if one way
                    if(adjacent.isFixedOneWay && adjacent.specifiedOneWayDirection != i) {
                        continue;
                    }
                }
                if(!allowOutlets) {
                    // disallow outlets, skip if one way
                    if(adjacent.isFixedOneWay && adjacent.specifiedOneWayDirection == i) {
                        continue;
                    }
                }
                adjacent.AddSameLevelConnectedToList(list, allowIntersections, allowOutlets, allowInlets);
            }
        }
    }

    /// <summary>
    /// Returns the first matching neighbor other than excludeNode. On a plain two-neighbor path,
    /// passing the node you came from gives the direction onward.
    /// </summary>
    public int DirToMatchingNeighborExcluding(NavData excludeNode) {
        for (int dir = 0; dir < GridData.dirMax; dir++) { 
            NavData testAdjacent = matchingPathNeighbors[dir];
            if (null == testAdjacent) {
                continue;
            }
            if (testAdjacent == excludeNode) {
                continue;
            }
            return dir;
        }
        return -1;
    }

    /// <summary>
    /// Built from the grid position, so a sub node reports the same point as its parent.
    /// </summary>
    public Vector3 AgentPosition() {
        return position.WorldVector;
    }

    /// <summary>
    /// Rails and chutes are the path types that answer true here.
    /// </summary>
    public bool RequiresOutletForDirectionPush() {
        return navPathType == NavPathType.Rail || navPathType == NavPathType.Chute;
    }

    public Vector3 DebugVector() {
        return DebugVector(0.25f);
    }

    /// <summary>
    /// Point above the cell's grid position; the default raises it 0.25.
    /// </summary>
    public Vector3 DebugVector(float offset) {
        return position.WorldVector + new Vector3(0, offset, 0);
    }

    /// <summary>
    /// A dead end: exactly one matching neighbor, and no adjacent node obstructed by a building.
    /// </summary>
    public bool IsDefaultAutoPathDropoff() {
        if(numMatchingNeighbors != 1) {
            return false;
        }
        for (int dir = 0; dir < GridData.dirMax; dir++) { 
            NavData neighbor = navNeighbors[dir];
            if (null != neighbor && neighbor.isBuildingObstructed) {
                return false;
            }
        }
        return true;
    }
}
