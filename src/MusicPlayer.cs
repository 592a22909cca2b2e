using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MusicPlayer {
	public void BeginForGameLaunch() { }
	public static MusicPlayer /*guess*/ Instance;
	public void OnVolumePreferencesChanged() { }
}
