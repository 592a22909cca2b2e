using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemPickerPanel : MenuPanel {
	public void ShowList(List<object> options, System.Action<object> /*unknown delegate type*/ onSelected) { }
}
