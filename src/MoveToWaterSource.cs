using UnityEngine;

/// <summary>
/// Behavior that walks the agent to a water block; reaching it does nothing further here.
/// </summary>
[CreateAssetMenu(fileName = "Water Move", menuName = "Config/Move to Water Behavior", order = 7)]
public class MoveToWaterSource : Behavior
{
    public override void OnReachedTarget()
    {
        return;
    }

    public override bool PassesTargetTypeRequirements(BehaviorTarget t)
    {
        if (null != t && t.type == TargetType.Block)
        {
            BlockTarget b = t as BlockTarget;
            return b.block.type == BlockType.Water;
        }
        return false;
    }
}
