using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades a highlight image in while isHighlighted and out otherwise.
/// </summary>
public class HighlightAnimator : MonoBehaviour {
	public Image highlightImage;
	public float highlightProgress;
	public bool isHighlighted;

	void Update() {
		highlightProgress = Mathf.Clamp01(highlightProgress + (isHighlighted ? 4f : -4f) * TimeManager.deltaMenuTime);
		Color c = highlightImage.color;
		c.a = highlightProgress;
		highlightImage.color = c;
	}
}
