/*
 * Copies a water column's fill and two flags. A flag is "y" when true and stays null when false.
 */
using System.Xml.Serialization;

public class WaterData : PropertyList
{
    public float fill;

    public string activeFlag;

    public string sourceFlag;

    public WaterData()
    {

    }

    public WaterData(WaterColumn w)
    {
        this.fill = w.fillAmount;
        if (w.isActive)
        {
            this.activeFlag = "y";
        }
        if (w.isSource)
        {
            this.sourceFlag = "y";
        }
    }
}
