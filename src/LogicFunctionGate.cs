/*
 * Forwards incoming values only while open. SetValue opens or closes the gate through
 * LogicStructure.IsTrue and redraws the state and icon materials. ReceiveValue copies the input to
 * currentValue and queues a send only when the gate is open. The open flag is saved and restored.
 */
using UnityEngine;

public class LogicFunctionGate : LogicStructure
{
    bool isGateOpen;
    public MeshRenderer stateMeshRenderer;
    public MeshRenderer iconMeshRenderer;

    public override StructureData GetData()
    {
        StructureData data = base.GetData();
        data.AddBool("open", isGateOpen);
        return data;
    }

    public override void UpdateDisplay()
    {
        base.UpdateDisplay();
        stateMeshRenderer.sharedMaterial = !isGateOpen ?
                                            MaterialManager.Instance.logicOff : 
                                            MaterialManager.Instance.logicOn;
        iconMeshRenderer.sharedMaterial = !isGateOpen ?
                                           MaterialManager.Instance.signalGateClosed :
                                           MaterialManager.Instance.signalGateOpen;
    }

    public override void LoadFromData(StructureData data)
    {
        // The flag is restored before the base loader runs.
        isGateOpen = data.BoolProperty("open");
        base.LoadFromData(data);
    }

    public override void SetValue(float value)
    {
        isGateOpen = LogicStructure.IsTrue(value);
        UpdateDisplay();
    }

    public override void ReceiveValue(float valueToProcess)
    {
        // When closed, the input is dropped and currentValue keeps its previous value.
        if (isGateOpen)
        {
            currentValue = valueToProcess;
            isQueuedForSend = true;
        }
    }
}
