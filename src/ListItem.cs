using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ListItem : ListButton {
	public virtual void OnHover() { }
	public virtual void OnHoverOut() { }
	public void SetDisabledState(bool flag) { }
	public CostGrid /*guess*/ costGrid;
	public Image /*guess*/ iconImage;
}
