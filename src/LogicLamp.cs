/*
 * Shows a boolean signal as a light. ReceiveValue stores the input and queues a send.
 * UpdateDisplay switches the light and the on material when currentBoolValue is true, and switches
 * both off otherwise.
 */
using UnityEngine;

public class LogicLamp : LogicStructure
{
    public Light lampLight;
    public MeshRenderer lampRender;

    public override void UpdateDisplay()
    {
        base.UpdateDisplay();

        // Logs each display update together with the boolean it shows.
        Debug.Log("update lamp to " + currentBoolValue);
        if(currentBoolValue)
        {
            lampLight.enabled = true;
            lampRender.sharedMaterial = MaterialManager.Instance.logicOn;
        }
        else
        {
            lampLight.enabled = false;
            lampRender.sharedMaterial = MaterialManager.Instance.logicOff;
        }
    }

    public override void ReceiveValue(float valueToProcess)
    {
        currentValue = valueToProcess;
        isQueuedForSend = true;
    }
}
