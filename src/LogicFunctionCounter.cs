/*
 * Counts incoming signals: each ReceiveValue adds one to currentValue, whatever the input, and
 * queues a send. UpdateDisplay shows the count as text.
 */
using UnityEngine;

public class LogicFunctionCounter : LogicStructure
{
    public TextMesh textMesh;    

    public override void UpdateDisplay()
    {
        base.UpdateDisplay();
        textMesh.text = currentValue.ToString();
    }

    public override void ReceiveValue(float valueToProcess)
    {
        currentValue += 1;
        isQueuedForSend = true;
    }
}
