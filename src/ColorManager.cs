/*
 * Static palette of shared colours, plus a lookup from purified element items to their colours.
 * ColorForElement maps the four purified element types to their element colours and returns the
 * cyan neutral colour for every other item type, ItemType.None included.
 */
using UnityEngine;

public class ColorManager
{
    public static Color waterColor = new Color(0f, 0.5f, 1f);
    public static Color sensorOffsetColor = new Color(0f, 0.5f, 1f);
    public static Color logicMessageColor = new Color(0f, 0.5f, 1f);
    public static Color logicSetColor = new Color(1f, 1f, 0f);
    public static Color elementFireColor = Color.red;
    public static Color elementWaterColor =  new Color(0f, 0.5f, 1f);
    public static Color elementEarthColor=  new Color(0.5f, 0f, 1f);
    public static Color elementAirColor =  Color.yellow;
    public static Color elementNeutral =  new Color(0f, 1f, 1f);
    public static Color whiteClear = new Color(1f, 1f, 1f, 0f);

    /// <summary>
    /// Preview and logic colours have alpha below 1, so the coloured overlay stays partly
    /// see-through.
    /// </summary>
    public static Color previewTransparentGreen = new Color(0f, 1f, 0f, 0.82f);
    public static Color previewTransparentRed = new Color(1f, 0f, 0f, 0.7f);
    public static Color previewTransparentWhite = new Color(0.9f, 1f, 0.9f, 0.5f);
    public static Color logicTransparentOn = new Color(0.31f, 0.83f, 1f, 0.5f);
    public static Color logicTransparentOff = new Color(1f, 0.4f, 0.4f, 0.45f);


    public static Color ColorForElement(ItemType element)
    {
        switch (element)
        {
            case ItemType.PurifiedFire:
            {
                return elementFireColor;
            }
            case ItemType.PurifiedWater:
            {
                return elementWaterColor;
            }
            case ItemType.PurifiedEarth:
            {
                return elementEarthColor;
            }
            case ItemType.PurifiedAir:
            {
                return elementAirColor;
            }
            default:
            {
                return elementNeutral;
            }
        }
    }
}
