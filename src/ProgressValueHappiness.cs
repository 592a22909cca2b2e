/*
 * Extends ProgressValue with a happiness modifier and a consumption speed, both set by callers.
 */
using UnityEngine;

public class ProgressValueHappiness : ProgressValue
{
    public int happinessModifier;
    public float consumptionSpeed;

    public ProgressValueHappiness()
    {
    }

    public ProgressValueHappiness(ItemType type)
    {
        progressType = type;
        currentValue = 0f;
    }
}
