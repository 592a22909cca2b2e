using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NotificationPanel : MenuPanel {
	public void PlayOrQueueNotification(Notification notification) { }
	public void Reset() { }
}
