using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar for one element or supply level of a building; it follows the value while shown.
/// </summary>
public class ChargeProgressItem : GridItem {
	public Image fillImage;

	ProgressValue progressValue;

	public void LoadProgress(ProgressValue p) {
		progressValue = p;
		buttonText.text = TextDisplay.LabelForItem(p.progressType);
		iconImage.sprite = IconManager.SpriteForItem(p.progressType);
		Refresh();
	}

	public override void Refresh() {
		fillImage.fillAmount = progressValue.GetProgress();
	}

	void Update() {
		if (null != progressValue) {
			Refresh();
		}
	}
}
