/*
 * Shows a sensor structure's offset and, on click, switches the cursor into sensor-offset
 * selection; any parentObject other than a SensorStructure displays GridPos.Zero.
 */
using UnityEngine;

public class ConfigurableGridPos : ConfigurableProperty
{
    public override void Display()
    {
        parentGridItem.buttonText.text = CurrentPos().ToString();
    }

    public override void OnClick()
    {
        CustomCursor.Instance.previewType = PreviewType.SelectSensorOffset;
    }

    public GridPos CurrentPos()
    {
        if(parentObject is SensorStructure)
        {
            return ((SensorStructure)parentObject).sensorOffset;
        }

        return GridPos.Zero;
    }
}
