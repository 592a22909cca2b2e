/*
 * Bundles a ground cell's fill state, a ramp direction number and the foundation's global corner
 * heights into one value.
 */
using UnityEngine;



public struct GroundFillData
{
    public GroundFillState fillState;
    public int rampDir;
    public float[] globalFoundationCornerHeights;

    public GroundFillData(GroundFillState state, int dir, float[] foundationCornerHeights)
    {
        fillState = state;
        rampDir = dir;
        globalFoundationCornerHeights = foundationCornerHeights;
    }

    /// <summary>
    /// True only for the two cliff states and the two uneven states.
    /// </summary>
    public bool IsIrregular()
    {
        return fillState == GroundFillState.CliffBase || fillState == GroundFillState.CliffSide || fillState == GroundFillState.PartialUneven || fillState == GroundFillState.SteepUneven;
    }
}
