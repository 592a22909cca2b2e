/*
 * Tracks which agents occupy a place and which have reserved a slot, with both counted together
 * against maxInhabitants. Callers check CanAcceptInhabitantType and HasSpaceForInhabitant, then
 * call ReserveSlot. AddInhabitant consumes that reservation, and RemoveInhabitant frees the place
 * while keeping hasInhabitants in step with the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class OccupantManager {

    private int maxInhabitants = 0;
    
    public List<ItemAgent> inhabitants;
    private List<ItemAgent> reservedInhabitantSlots;
    
    private ItemType allowedType = 0;
    public bool hasInhabitants;

    public OccupantManager (ItemType allowedType, int maxInhabitants) {
        this.maxInhabitants = maxInhabitants;
        this.allowedType = allowedType;
        this.inhabitants = new List<ItemAgent>();
        this.reservedInhabitantSlots = new List<ItemAgent>();
    }

    public bool CanAcceptInhabitantType(ItemType agentType) {
        return Item.MatchesFilter(agentType, this.allowedType);
    }

    /// <summary>
    /// An agent that holds a reservation always has space, because its slot is already counted.
    /// Otherwise, with a maximum of 3, two inhabitants and one reservation, 2 + 1 &lt; 3 fails.
    /// </summary>
    public bool HasSpaceForInhabitant(ItemAgent agent) {
        if (this.reservedInhabitantSlots.Contains(agent)) {
            return true;
        }
        return (this.inhabitants.Count + this.reservedInhabitantSlots.Count) < this.maxInhabitants;
    }

    /// <summary>
    /// Duplicate reservations are logged and ignored, so one agent never counts twice against the
    /// cap.
    /// </summary>
    public void ReserveSlot(ItemAgent agent) {
        if (this.reservedInhabitantSlots.Contains(agent)) {
            UnityEngine.Debug.LogError("Duplicate reservation for "+agent.gameObject.name);
            return; // -- already reserved
        }
        reservedInhabitantSlots.Add(agent);
    }

    public void CancelReservedSlot(ItemAgent agent) {
        if (!this.reservedInhabitantSlots.Contains(agent)) {
            return;
        }
        this.reservedInhabitantSlots.Remove(agent);
    }

    /// <summary>
    /// No capacity check happens here, so callers test space first. For a reserved agent, the move
    /// from reservations to inhabitants leaves the combined count unchanged.
    /// </summary>
    public void AddInhabitant(ItemAgent agent) {
        if (this.reservedInhabitantSlots.Contains(agent)) {
            this.reservedInhabitantSlots.Remove(agent);
        }
        this.inhabitants.Add(agent);
        this.hasInhabitants = true;
    }

    public void RemoveInhabitant(ItemAgent agent) {
        this.inhabitants.Remove(agent);
        this.hasInhabitants = this.inhabitants.Count > 0;
    }

    public void PrintDebugInfo() {
        UnityEngine.Debug.Log(" Max inhabitants: " + this.maxInhabitants);
        UnityEngine.Debug.Log(" Filter: " + this.allowedType);

        foreach (ItemAgent inhabitant in this.inhabitants) {
            UnityEngine.Debug.Log(" Inhabitant: " +  inhabitant);
        }

        foreach (ItemAgent reserved in this.reservedInhabitantSlots) {
            UnityEngine.Debug.Log(" Reservation: " + reserved);
        }
    }
}
