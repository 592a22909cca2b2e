/*
 * Accepts a node as an auto-path dropoff only if it is a conveyor belt or chute enabled by its
 * flag and the node reports IsDefaultAutoPathDropoff.
 */
using UnityEngine;
public class NavSearchConditionAutoPathDropoff : NavSearchCondition {
    
    public bool allowChutes = false;
    public bool allowConveyors = false;

    public NavSearchConditionAutoPathDropoff() : base() {}

    public override bool MeetsRequirement(NavData testNode) {
        if (allowConveyors && testNode.navPathType == NavPathType.ConveyorBelt)
            return testNode.IsDefaultAutoPathDropoff();
        if (allowChutes && testNode.navPathType == NavPathType.Chute && testNode.IsDefaultAutoPathDropoff())
            return true;
        return false;
    }
}
