/*
 * A move behavior whose arrival does nothing and that accepts only blocks with water or a water
 * column.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Water Move", menuName = "Config/Move to Water Behavior", order = 7)]
public class MoveToWaterSource : MoveToPosition
{
    public override void OnReachedTarget()
    {
        return;
    }

    public bool PassesTargetTypeRequirements(Block b)
    {
        return null != b && (null != b.water || null != b.waterColumn);
    }
}
