using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class ParticleSystem : Component {
		public void Stop() { }
		public MainModule main { get; }
		public struct MainModule { public MinMaxGradient startColor { get; set; } }
		public struct MinMaxGradient { public MinMaxGradient(Color min, Color max) { } }
	}
}
