/*
 * Accepts a node as a mana pipe outlet unless it is excludeNode. A node with a ManaDiffuser
 * overlay qualifies outright; otherwise its path structure must be a ManaPipe with a positive
 * distanceFromDiffuser.
 */
using UnityEngine;

public class NavSearchConditionManaPipeOutlet : NavSearchCondition {

    public NavData excludeNode = null;

    public NavSearchConditionManaPipeOutlet() : base() {}

    public override bool MeetsRequirement(NavData testNode) {
        if (testNode == excludeNode)
            return false;

        // we're willing to use diffusers directly, no-matter what their distanceFromDiffuser is reported as.
        Structure overlayStructure = testNode.GetOverlayStructure();
        if (null != overlayStructure && overlayStructure.type == StructureType.ManaDiffuser)
            return true;
        // Any node reaching this point must carry a ManaPipe as its path structure, since the cast
        // requires it.
        ManaPipe manaPipe = (ManaPipe)testNode.GetPathStructure();
        if (manaPipe.distanceFromDiffuser > 0) {
            return true;
        }
        return false;
    }
}
