using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Pusher : Structure {
	public PropertyItem<bool> activeState;
	public PropertyItem<ItemType> /*guess: as src Grabber.itemFilter*/ itemFilter;
}
