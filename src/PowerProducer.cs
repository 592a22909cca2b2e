/*
 * Represents a power source whose potentialOutput its network sums. When attached,
 * RecalcParentNetwork detaches every component from the current network, removes that network from
 * the game's list, and rescans its conduits into new networks. NotifyDelegates invokes the change
 * callback if one is set.
 */
using UnityEngine;

public class PowerProducer {

    public PowerNetwork parentPowerNetwork;
    public float potentialOutput;
    public OnChanged onChangedDelegate;
    public delegate void OnChanged();
    public PowerProducer() {
    }

    public void RecalcParentNetwork() {

        if (null != this.parentPowerNetwork) {
            System.Collections.Generic.List<PowerConduit> conduitList = new System.Collections.Generic.List<PowerConduit>(this.parentPowerNetwork.conduits);
            this.parentPowerNetwork.RemoveFromChildPowerComponents();
            GameManager.Instance.powerNetworks.Remove(this.parentPowerNetwork);
            this.parentPowerNetwork = null;
            // scan from the list to create new networks.
            BlockManager.Instance.ScanConduitsInList(conduitList);
        }
    }

    public void NotifyDelegates() {
        if (null != onChangedDelegate) {
            onChangedDelegate(); // notifies all subscribers of the event.
        }
    }
}
