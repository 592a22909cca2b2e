using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SeekItem : Behavior {
	public List<ItemType> validItemTypes;
}
