using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerMessagePanel : MonoBehaviour {
	public void ClearPlayerMessage() { }
	public void ShowImmediateMessage(string message) { }
	public void ShowMessage(string text) { }
	public void ShowTimedMessage(string message) { }
}
