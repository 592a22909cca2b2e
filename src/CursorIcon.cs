/*
 * Holds the image whose sprite CursorDisplay sets for each cursor item.
 */
using UnityEngine;
using UnityEngine.UI;

public class CursorIcon : MonoBehaviour {

    public Image iconImage;
}
