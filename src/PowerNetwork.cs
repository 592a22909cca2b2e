/*
 * Groups connected producers, consumers and conduits of one conduit type and computes how much of
 * their demand is met. Each network takes a sequential index from a static counter. The TryAdd
 * methods link components to the network, and CalcOutput totals supply and capped demand into
 * fulfillmentPercent, then notifies components. RemoveFromChildPowerComponents unlinks everything
 * when the network is dropped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PowerNetwork  {

    static public int networkCount = 0;

    public int networkIndex;

    public List<PowerProducer> producers;
    public List<PowerConsumer> consumers;
    public List<PowerConduit> conduits;

    public StructureType conduitType;

    public float maxPowerOutputPerConsumer = 100;

    // computed values. (produced by CalcOutput())
    public float totalPowerProduced = 0;
    public float totalPowerRequested = 0;
    public float fulfillmentPercent = 0;

    public PowerNetwork(StructureType baseConduitType) {
        this.producers = new List<PowerProducer>();
        this.consumers = new List<PowerConsumer>();
        this.conduits = new List<PowerConduit>();

        this.networkIndex = PowerNetwork.networkCount;
        PowerNetwork.networkCount++;

        this.conduitType = baseConduitType;

        // Drive shafts deliver at most 50 per consumer; every other conduit type allows 100.
        if (baseConduitType == StructureType.DriveShaft) {
            this.maxPowerOutputPerConsumer = 50f;
        } else {
            this.maxPowerOutputPerConsumer = 100f;
        }
    }

    public void CalcOutput() {
        totalPowerProduced = 0f;
        for (int i = 0; i < this.producers.Count; i++) {
            totalPowerProduced += producers[i].potentialOutput;
        }

        totalPowerRequested = 0f;
        for (int i = 0; i < this.consumers.Count; i++) {
            // Each request counts only up to the per-consumer cap, so a request of 80 adds 50 on a
            // drive shaft network.
            totalPowerRequested += Mathf.Min(consumers[i].inputRequested, maxPowerOutputPerConsumer);
        }

        // With no demand, fulfillment is 1 if anything is produced and 0 otherwise, and the early
        // return skips notifying components.
        if (totalPowerRequested == 0) {
            if (totalPowerProduced > 0) {
                fulfillmentPercent = 1;
            } else {
                fulfillmentPercent = 0;
            }
            return;
        }

        // Example: 60 produced against 80 requested gives 0.75, and 120 against 80 clamps to 1.
        this.fulfillmentPercent = Mathf.Clamp01 (totalPowerProduced / totalPowerRequested);

        for (int i = 0; i < this.producers.Count; i++) {
            producers[i].NotifyDelegates();
        }

        for (int i = 0; i < this.consumers.Count; i++) {
            consumers[i].NotifyDelegates();
        }
    }

    /// <summary>
    /// Unlike the other adders, this one performs no null or duplicate check.
    /// </summary>
    public void TryAddConduit (PowerConduit conduit) {
        conduit.parentPowerNetwork = this;
        this.conduits.Add(conduit);
    }

    public void TryAddProducer (PowerProducer producer) {
        if (null != producer) {
            if (!this.producers.Contains(producer)) {
                this.producers.Add(producer);
            }
            // The producer is always repointed to this network, replacing any previous one,
            // whereas a consumer can list several networks.
            producer.parentPowerNetwork = this;
        }

    }

    public void TryAddConsumer (PowerConsumer consumer) {
        if (null != consumer) {
            if (!this.consumers.Contains(consumer)) {
                this.consumers.Add(consumer);
            }
            if (!consumer.parentNetworks.Contains(this)) {
                consumer.parentNetworks.Add(this);
            }
        }
    }

    public override string ToString() {
        return string.Format("[PowerNetwork] producers: " + this.producers.Count + " consumers: " + this.consumers.Count + " conduits: " + this.conduits.Count);
    }

	/// <summary>
	/// Clears each component's link back to this network but leaves this network's own lists
	/// intact.
	/// </summary>
	public void RemoveFromChildPowerComponents () {
        foreach (PowerProducer producer in this.producers) {
            producer.parentPowerNetwork = null;
        }

        foreach(PowerConsumer consumer in this.consumers) {
            consumer.parentNetworks.Remove(this);
        }

        foreach (PowerConduit conduit in this.conduits) {
            conduit.parentPowerNetwork = null;
        }
    }
}
