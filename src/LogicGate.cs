/*
 * A boolean gate whose type (And, Or, Not, Nand, Nor or Xor) is set per structure and saved as
 * "gateType". Placement and loading refresh the type icon. On receiving, a Not gate inverts the
 * input, while every other type re-evaluates all parent inputs through AssessBoolFromParents; both
 * then queue a send. UpdateDisplay shows currentBoolValue as the on or off material.
 */
using UnityEngine;

public class LogicGate : LogicStructure
{
    public LogicGateType logicGateType;

    public MeshRenderer stateMeshRenderer;
    public MeshRenderer gateTypeMeshRenderer;

    public override void OnCreatedFromCursor(StructureType type)
    {
        base.OnCreatedFromCursor(type);

        // New placements default to Or.
        logicGateType = LogicGateType.Or;
        UpdateLogicTypeDisplay();
    }

    void EvalFromParents()
    {
        bool inputCondition = AssessBoolFromParents(logicGateType);

        // The parents' result is stored as 1 or 0 in currentValue.
        if (inputCondition)
        {
            currentValue = 1;
        }
        else
        {
            currentValue = 0;
        }
    }

    public void UpdateLogicTypeDisplay()
    {
        if (logicGateType == LogicGateType.And)
        {
            gateTypeMeshRenderer.sharedMaterial = MaterialManager.Instance.logicAND;
        }
        else if (logicGateType == LogicGateType.Or)
        {
            gateTypeMeshRenderer.sharedMaterial = MaterialManager.Instance.logicOR;
        }
        else if (logicGateType == LogicGateType.Not)
        {
            gateTypeMeshRenderer.sharedMaterial = MaterialManager.Instance.logicNOT;
        }
        else if (logicGateType == LogicGateType.Nand)
        {
            gateTypeMeshRenderer.sharedMaterial = MaterialManager.Instance.logicNAND;
        }
        else if (logicGateType == LogicGateType.Nor)
        {
            gateTypeMeshRenderer.sharedMaterial = MaterialManager.Instance.logicNOR;
        }
        else if (logicGateType == LogicGateType.Xor)
        {
            gateTypeMeshRenderer.sharedMaterial = MaterialManager.Instance.logicXOR;
        }
    }

    public override void UpdateDisplay()
    {
        base.UpdateDisplay();

        stateMeshRenderer.sharedMaterial = !currentBoolValue ?
                                          MaterialManager.Instance.logicOff :
                                          MaterialManager.Instance.logicOn;
    }

    public override StructureData GetData()
    {
        StructureData data = base.GetData();

        data.AddProperty("gateType", logicGateType.ToString());

        return data;
    }

    public override void LoadFromData(StructureData data)
    {
        data.TryGetEnumProperty("gateType", ref logicGateType);

        // The icon is refreshed before the base loader runs.
        UpdateLogicTypeDisplay();
        base.LoadFromData(data);
    }

    public override void ReceiveValue(float valueToProcess)
    {
        // can also receive a bool value
        if(logicGateType == LogicGateType.Not)
        {
            // A Not gate uses only the incoming value; if IsTrue(0) is false, an input of 0 gives
            // true.
            currentBoolValue = !IsTrue(valueToProcess);
            isQueuedForSend = true;
        }
        else
        {
            // Other types ignore the incoming value itself and recompute from all parents.
            EvalFromParents();
            isQueuedForSend = true;
        }
    }
}
