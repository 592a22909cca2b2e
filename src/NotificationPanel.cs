using System.Collections.Generic;
using UnityEngine.UI;

// Shows one notification at a time, its text and icon for its duration, then the next in the queue.
public class NotificationPanel : MenuPanel {
	public Text notificationText;
	public Image iconImage;

	Notification current;
	List<Notification> queue = new List<Notification>();

	public void PlayOrQueueNotification(Notification notification) {
		queue.Add(notification);
		if (null == current) {
			PlayNext();
		}
	}

	void PlayNext() {
		if (queue.Count == 0) {
			current = null;
			Hide();
			return;
		}
		current = queue[0];
		queue.RemoveAt(0);
		notificationText.text = current.text;
		iconImage.sprite = current.sprite;
		Show();
	}

	// Counted in menu time, so notifications still run out while the game is paused.
	void Update() {
		if (null == current) {
			return;
		}
		current.durationRemaining -= TimeManager.deltaMenuTime;
		if (current.IsComplete()) {
			PlayNext();
		}
	}

	public void Reset() {
		queue.Clear();
		current = null;
		Hide();
	}
}
