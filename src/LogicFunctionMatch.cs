/*
 * Passes the signal on only when the input equals currentValue, which new placements set to 1.
 */
using UnityEngine;

public class LogicFunctionMatch : LogicStructure
{
    public override void OnCreatedFromCursor(StructureType type)
    {
        base.OnCreatedFromCursor(type);

        currentValue = 1;
    }

    public override void ReceiveValue(float valueToProcess)
    {
        if (valueToProcess == currentValue)
        {
            // currentValue is left unchanged, so the stored value is what gets queued.
            isQueuedForSend = true;
        }
    }
}
