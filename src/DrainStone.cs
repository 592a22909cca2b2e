/*
 * Every half second of game time, empties the highest water column at this block by setting its
 * fill amount to zero. The column is looked up on first need and cached.
 */
using UnityEngine;

public class DrainStone : Structure
{
    public WaterColumn waterColumn;
    public float countdown;
       
    void Update()
    {
        countdown -= TimeManager.deltaGameTime;
        if (countdown <= 0)
        {
            // Adding instead of resetting keeps the overshoot: a countdown of -0.1 becomes 0.4.
            countdown += .5f; // call back interval
        }
        else
        {
            return;
        }

        if (null == waterColumn)
        {
            var pos = block.Position;
            // While this returns null, the lookup is retried on every half-second tick.
            waterColumn = WaterManager.Instance.GetHighestWater(pos.x, pos.y, pos.z);
        }
        
        if (null != waterColumn)
        {
            waterColumn.fillAmount = 0f;
        }
    }
}
