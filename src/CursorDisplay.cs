/*
 * Draws a strip of up to four item icons and an optional tooltip that follow the mouse. Each frame
 * it shows an invalid-action marker, nothing, or the sprites of the items the cursor is moving,
 * all read from the cursor singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CursorDisplay : MonoBehaviour {

    public GameObject iconPrefab;

    public GameObject layoutGroupParent;

    public List<CursorIcon> icons;

    public RectTransform cursorRectTransform;
    public RectTransform tooltipAnchor;
    public Text tooltipText;

    CustomCursor c { get { return CustomCursor.Instance; } }

	// Use this for initialization
	void Awake () {
        icons = new List<CursorIcon>();
        // Four slots are created once here; Update and ClearIcons index exactly these four.
        for (int i = 0; i < 4; i++) {
            GameObject g = GameObject.Instantiate(iconPrefab, layoutGroupParent.transform);
            CursorIcon ci = g.GetComponent<CursorIcon>();
            icons.Add(ci);
        }

        tooltipAnchor.gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
        transform.position = Input.mousePosition;

        // If the type returns this as a valid state, don't try to print something
        if(c.primaryAction.invalidReason == InvalidReason.RequiresTriggerTarget) {
            ClearIcons();
            return;
        }

        for (int i = 0; i < 4; i++) {
            CursorIcon ci = icons[i];
            
            // The checks run in this order: an invalid select action shows only the marker in slot
            // 0, hovering menus hides every slot, and slots past the number of transfer items are
            // hidden; for example, with two item types slots 2 and 3 are hidden.
            if(c.primaryCursorMode == CustomCursorMode.Select && c.primaryAction.invalidReason != InvalidReason.None) {

                // Seperate handling as a bit of a hack
                if (i == 0) {
                    ci.gameObject.SetActive(true);
                    ci.iconImage.sprite = IconManager.Instance.invalidAction;
				} else {
					ci.gameObject.SetActive(false);
				}

            } else if (c.isOverMenus) {

                ci.gameObject.SetActive(false);

            } else if (c.transferItemTypes.Count <= i) {

                ci.gameObject.SetActive(false);

            } else { 
                ci.gameObject.SetActive(true);
                ci.iconImage.sprite = IconManager.SpriteForItem(c.transferItemTypes[i]);
			}
        }

		if (tooltipAnchor.gameObject.activeInHierarchy) {
			// When the cursor's anchored x is negative, the tooltip pivots on its left edge 5
			// units to the right, so it extends rightward; otherwise it pivots on its right edge
			// and extends leftward.
			if (cursorRectTransform.anchoredPosition.x < 0) {
				tooltipAnchor.pivot = new Vector2(0f, 0.5f);
				tooltipAnchor.anchoredPosition = new Vector2(5f, 0f);
			}else{
				tooltipAnchor.pivot = new Vector2(1f, 0.5f);
				tooltipAnchor.anchoredPosition = new Vector2(-5f, 0f);
			}
		}
	}

    void ClearIcons() {
        for (int i = 0; i < 4; i++) {
            icons[i].gameObject.SetActive(false);
        }
    }
}
