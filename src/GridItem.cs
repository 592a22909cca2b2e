using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of a selection panel grid: a label and an icon. A setting cell's Button calls
/// OnClick.
/// </summary>
public class GridItem : MonoBehaviour {
	public Text buttonText;
	public Image iconImage;

	public virtual void OnClick() {
	}

	public virtual void Refresh() {
	}
}
