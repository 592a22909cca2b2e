using UnityEngine;

public class CircuitUtility : MonoBehaviour {

    public static Color ColorForSignalColor(ColorType c) {

        switch(c) {
            case ColorType.Red:
                return Color.red;
            case ColorType.Orange:
                // Orange is drawn halfway between red and yellow, so it stays distinct from
                // Color.yellow, which is (1, 0.92, 0.016).
                return new Color(1.0f, 0.5f, 0.0f);
            case ColorType.Yellow:
                return Color.yellow;
            case ColorType.Green:
                return Color.green;
            case ColorType.Blue:
                return new Color(0.0f, 0.2f, 1.0f);
            case ColorType.Purple:
                return new Color(1.0f, 0.0f, 1.0f);
            case ColorType.Black:
                return Color.black;
        }
        // Values with no case here are shown as white.
        return Color.white;

    }

}
