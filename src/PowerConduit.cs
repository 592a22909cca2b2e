/*
 * Records which neighboring blocks of a power-carrying structure also carry power, and rebuilds
 * its power network when asked. RecalcNeighbors tests each face direction. A neighbor matches if
 * its building has a consumer or producer; if there is no building, it matches when its structure,
 * path structure or overlay structure has power components. RecalcParentNetwork dismantles the
 * current network and rescans the remaining conduits into new networks.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PowerConduit  {
    public bool[] matchingNeighbors;

    public PowerNetwork parentPowerNetwork;

    [NonSerialized]
    public Structure parentStructure; // structure which uses this power component

    public bool debug = false;
    public PowerConduit(Structure parent) {
        // TestNeighbor indexes this array directly by direction value, so every face direction
        // must be below 10.
        matchingNeighbors = new bool[10];
        parentStructure = parent;
    }

    public void RecalcNeighbors() {
        if (debug) {
            Debug.LogWarning("---- DEBUGGING POWER CONDUIT: RECALC NEIGHBORS");
        }
        for (int i = 0; i < GridData.faceDirections.Length; i++) {
            TestNeighbor(GridData.faceDirections[i]);
        }
        if (debug) {
            Debug.LogWarning("---- DEBUGGING POWER CONDUIT: COMPLETE");
        }
    }

    #region Neighbors
    private bool IsMatchingConduit(Structure s) {
        if (null == s) {
            return false;
        }

        if (null != s.powerConsumer || null != s.powerProducer) {
            return true;
        }

        if (null != s.powerConduit) {
            // If either side is a steam pipe, both must be, so a steam pipe never links to another
            // conduit type. Structures with a consumer or producer are matched before this rule,
            // whatever the pipe type.
            if (s.type == StructureType.SteamPipe || parentStructure.type == StructureType.SteamPipe) {
                return s.type == StructureType.SteamPipe && parentStructure.type == StructureType.SteamPipe;
            }
            return true;
        }

        return false;
    }

    // -------- Neighbors -------------
    protected void TestNeighbor(int dir) {
        Block neighborBlock = parentStructure.block.NeighborBlock(dir);
        bool isMatchingNeighbor = false;

        if (null != neighborBlock) {
            // A building decides on its own: the block's structures are not tested, even when the
            // building has no power components.
            Building neighborBuilding = neighborBlock.GetBuilding();
            if (null != neighborBuilding) {
                if (null != neighborBuilding.powerConsumer || null != neighborBuilding.powerProducer) {
                    isMatchingNeighbor = true;
                }

            } else {
                if (debug) {
                    Debug.Log("    - no building, testing structures");
                }
                if (IsMatchingConduit(neighborBlock.structure) || IsMatchingConduit(neighborBlock.pathStructure) || IsMatchingConduit(neighborBlock.overlayStructure)) {
                    if (debug) {
                        Debug.Log("       - found match!");
                    }
                    isMatchingNeighbor = true;

                }
            }
        }

        // Every direction is overwritten on each pass, so stale matches clear when neighbors are
        // recalculated.
        matchingNeighbors[dir] = isMatchingNeighbor;
    }
    #endregion

    public void RecalcParentNetwork() {

        if (null != this.parentPowerNetwork) {
            List<PowerConduit> conduitList = new System.Collections.Generic.List<PowerConduit>(this.parentPowerNetwork.conduits);

            // remove this one from consideration
            conduitList.Remove(this);
            this.parentPowerNetwork.RemoveFromChildPowerComponents();
            GameManager.Instance.powerNetworks.Remove(this.parentPowerNetwork);
            this.parentPowerNetwork = null;

            // scan from the list to create new networks.
            BlockManager.Instance.ScanConduitsInList(conduitList);
        }
    }
}
