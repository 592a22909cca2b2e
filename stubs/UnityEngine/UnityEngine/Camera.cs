using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		public Ray ScreenPointToRay(Vector3 pos) { return default; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return default; }
		public Vector3 WorldToViewportPoint(Vector3 position) { return default; }
		public float fieldOfView { get; set; }
		public static Camera main { get; }
		public float orthographicSize { get; set; }
	}
}
