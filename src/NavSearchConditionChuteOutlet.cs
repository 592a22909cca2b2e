/*
 * Accepts any node that has a specifiedOneWayDirection, treating -1 as none and rejecting it.
 */
using UnityEngine;

public class NavSearchConditionChuteOutlet : NavSearchCondition {
    
    public NavSearchConditionChuteOutlet() : base() {}

    public override bool MeetsRequirement(NavData testNode) {
        if (testNode.specifiedOneWayDirection == -1)
            return false;
        return true;
    }
}
