using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModalMessagePanel {
	public void Hide() { }
	public void ShowOKMessage(string message, MenuFunction onOK) { }
}
