using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}
