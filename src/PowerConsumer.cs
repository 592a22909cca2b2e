/*
 * Represents something that draws power, possibly from several networks at once.
 * RecalcParentNetwork dismantles every network it belongs to, drops them from the game's list, and
 * rescans their pooled conduits into new networks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerConsumer {
    public List<PowerNetwork> parentNetworks; // should only ever be a max of 1.

    // our input
    public float inputRequested = 0f;
    public OnChanged onChangedDelegate;
    public delegate void OnChanged();

    public PowerConsumer() {
        parentNetworks = new List<PowerNetwork>();
    }

    public void RecalcParentNetwork() {
        // The list is copied because RemoveFromChildPowerComponents removes each network from
        // parentNetworks during the loop.
        var currentNetworks = new List<PowerNetwork>(parentNetworks);
        List<PowerConduit> conduitList = new List<PowerConduit>();
        foreach (PowerNetwork network in currentNetworks) {
            conduitList.AddRange(network.conduits);
            network.RemoveFromChildPowerComponents();
            GameManager.Instance.powerNetworks.Remove(network);
        }
        // scan from the list to create new networks.
        BlockManager.Instance.ScanConduitsInList(conduitList);
    }

    /// <summary>
    /// Sums the fulfillment of each parent network, capped at 1; for example, 0.6 and 0.7 return 1,
    /// and no networks return 0.
    /// </summary>
    public float FinalFulfillment() {
        float combined = 0;
        for (int i = 0; i < this.parentNetworks.Count; i++) {

            combined += this.parentNetworks[i].fulfillmentPercent;
            if (combined >= 1f) {
                return 1f;
            }
        }
        return combined;
    }

    public void NotifyDelegates() {
        if (null != onChangedDelegate) {
            onChangedDelegate(); // notifies all subscribers of the event.
        }
    }
}
