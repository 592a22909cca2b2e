/*
 * Holds a fill level for one item type, kept between 0 and 1 by ModifyValue.
 */
using UnityEngine;

public class ProgressValue
{
    public ItemType progressType;
    public float currentValue;

    public ProgressValue()
    {
    }

    public ProgressValue(ItemType type)
    {
        progressType = type;
        currentValue = 0f;
    }

    public float GetProgress()
    {
        return currentValue; // atm we are using the raw progress
    }

    public float RemainingCapacity()
    {
        return 1f - currentValue;
    }

    public bool IsFull()
    {
        return (currentValue >= 1f);
    }

    public void ModifyValue(float amount)
    {
        // Clamps the sum, so 0.8 plus 0.5 gives 1, which counts as full.
        currentValue = Mathf.Clamp01(currentValue + amount);
    }
}
