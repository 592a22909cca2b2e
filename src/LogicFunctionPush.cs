/*
 * Reacts to any received value by calling SendPush and ignores the value itself.
 */
using UnityEngine;

public class LogicFunctionPush : LogicStructure
{
    public override void ReceiveValue(float valueToProcess)
    {
        SendPush();
    }
}
