using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of a selection panel grid: a label and an icon. A setting cell's Button calls
/// OnClick; the cell's object carries its label as its name.
/// </summary>
public class GridItem : MonoBehaviour {
	public Text buttonText;
	public Image iconImage;

	public virtual void OnClick() {
	}

	public virtual void Refresh() {
	}

	void LateUpdate() {
		if (null != buttonText && buttonText.text.Length > 0 && name != buttonText.text) {
			name = buttonText.text;
		}
	}
}
