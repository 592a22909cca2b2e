using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The message line at the bottom of the screen. A timed message stands over the ordinary one
/// until it runs out; null or empty text clears a message.
/// </summary>
public class PlayerMessagePanel : MonoBehaviour {
	public Text messageText;
	public float timedMessageDuration = 3f;

	string message;
	string timedMessage;
	float timedCountdown;

	void Update() {
		if (timedCountdown > 0f) {
			timedCountdown -= TimeManager.deltaMenuTime;
			if (timedCountdown <= 0f) {
				timedMessage = null;
				Display();
			}
		}
	}

	public void ShowMessage(string text) {
		message = text;
		Display();
	}

	public void ShowTimedMessage(string message) {
		timedMessage = message;
		timedCountdown = timedMessageDuration;
		Display();
	}

	// Replaces a timed message at once.
	public void ShowImmediateMessage(string message) {
		timedMessage = null;
		timedCountdown = 0f;
		ShowMessage(message);
	}

	public void ClearPlayerMessage() {
		ShowMessage(null);
	}

	void Display() {
		string shown = string.IsNullOrEmpty(timedMessage) ? message : timedMessage;
		messageText.text = shown ?? string.Empty;
		messageText.gameObject.SetActive(!string.IsNullOrEmpty(shown));
	}
}
