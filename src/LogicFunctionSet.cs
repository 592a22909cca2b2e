/*
 * Relays each received value to every linked structure through its SetValue and spawns a
 * transmission effect from here to each target. This structure's own currentValue is not changed.
 */
using UnityEngine;

public class LogicFunctionSet : LogicStructure
{
    public override void ReceiveValue(float valueToProcess)
    {
        // Without linked structures the value is dropped.
        if (null != linkedStructures)
        {
            foreach(var ls in linkedStructures)
            {
                ls.SetValue(valueToProcess);

                // Each target gets its own effect, animated from this position to the target's.
                var effectInstance = Instantiate(PrefabManager.Instance.logicTransmissionEffect, Vector3.zero, Quaternion.identity);
                var lte = effectInstance.GetComponent<LogicTransmissionEffect>();
                lte.AnimateFrom(this.transform.position, ls.transform.position, ColorManager.logicSetColor);
            }
        }
    }
}
