/*
 * Applies a one-way modifier's facing direction to the nav node under its block. Propagate sets
 * the node's direction directly for branching nodes and for path types other than footpath, road
 * and rail. For those three types it collects the connected same-level path and hands it to
 * ProcessOneWayLoop, which spreads directions outward from fixed one-way nodes in queue order.
 */
using UnityEngine;

public class OneWayModifier : Structure {

    public bool state = false;

    public OneWayModifier() : base() {}

    // the path behind it has been switched to generally be of a given type,
    // so we need to update our NavPath immediately.
    public void Propagate() {
        NavData navDataNode = NavManager.Instance.GetData(block.Position);
        if (null == navDataNode) {
            return;
        }

        // More than two matching neighbors means the path branches here, so only this node takes
        // the facing direction instead of the whole connected path.
        if (navDataNode.numMatchingNeighbors > 2) {
            navDataNode.specifiedOneWayDirection = this.facingDir;
            navDataNode.derivedOneWayDirection = this.facingDir;
            return;
        }

        NavPathType type = navDataNode.navPathType;
        if (type == NavPathType.FootPath || type == NavPathType.Road || type == NavPathType.Rail) {
            System.Collections.Generic.List<NavData> pathList = new System.Collections.Generic.List<NavData>();
            navDataNode.AddSameLevelConnectedToList(pathList, false, true, true);

            ProcessOneWayLoop(pathList);

        } else {
            navDataNode.specifiedOneWayDirection = this.facingDir;
            navDataNode.derivedOneWayDirection = this.facingDir;
        }
    }

    /// <summary>
    /// First resets each node's derived direction to its specified one and queues the fixed one-way
    /// nodes. It then takes nodes from the front of the queue: the neighbor in the current node's
    /// derived direction continues through its other matching neighbor, or turns back if it has
    /// none, and every other neighbor is pointed at the current node. Neighbors outside pathList or
    /// reporting isOneWay are skipped.
    /// </summary>
    public void ProcessOneWayLoop(System.Collections.Generic.List<NavData> pathList) {
        System.Collections.Generic.List<NavData> activeList = new System.Collections.Generic.List<NavData> ();

        foreach (NavData navNode in pathList) {
            navNode.derivedOneWayDirection = navNode.specifiedOneWayDirection;

            if (navNode.isFixedOneWay) {
                activeList.Add (navNode);
            }
        }

        while (activeList.Count > 0) {
            NavData current = activeList[0];
            activeList.RemoveAt(0);

            // Directions 0 to 3 index matchingPathNeighbors, and GridData.Inverse gives the
            // opposite direction.
            for (int i = 0; i < 4; i++) {
                NavData neighbor = current.matchingPathNeighbors[i];
                if (null != neighbor) {
                    if (pathList.Contains(neighbor) && !neighbor.isOneWay) {
                        if (i == current.derivedOneWayDirection) {
                            int neighborPreferredDir = neighbor.DirToMatchingNeighborExcluding(current);
                            if (neighborPreferredDir == -1) {
                                neighbor.derivedOneWayDirection = GridData.Inverse(i); // this tile is a dead end, it's pointed at us now, but it can flip around.
                            } else {
                                neighbor.derivedOneWayDirection = neighborPreferredDir;
                            }

                        } else {
                            neighbor.derivedOneWayDirection = GridData.Inverse(i);
                        }
                        activeList.Add(neighbor);
                    }
                }
            }
        }
    }
}
