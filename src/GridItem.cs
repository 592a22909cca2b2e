using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GridItem {
	public virtual void OnClick() { }
	public virtual void Refresh() { }
	public Text /*guess*/ buttonText;
	public Image /*guess*/ iconImage;
}
