/*
 * Passes a value on only when it differs from the stored one, so repeats of the same value are
 * dropped.
 */
using UnityEngine;

public class LogicFunctionDelta : LogicStructure
{
    public override void ReceiveValue(float valueToProcess)
    {
        if(valueToProcess != currentValue)
        {
            currentValue = valueToProcess;
            isQueuedForSend = true;
        }
    }
}
