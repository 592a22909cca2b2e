using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ListButton : MonoBehaviour {
	public virtual void OnClick() { }
	public virtual void ReloadDisplay() { }
	public void ResetHighlights() { }
	public void SetSelectionState(bool flag) { }
	public Text /*guess*/ buttonText;
	public HighlightAnimator /*guess*/ highlightAnimator;
	public bool isCategoryButton;
	public bool isSelected;
	public object loadedObject;
	public MenuListPanel parentListPanel;
}
