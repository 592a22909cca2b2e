// Stand-in for Unity's engine: Camera, a perspective projection onto the 1280x720 screen.
using System;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public float orthographicSize { get; set; } = 5;

		// The first enabled camera on an active object.
		public static Camera main {
			// No tag is checked, unlike Unity, where main only finds an enabled camera tagged
			// MainCamera.
			get {
				foreach (GameObject go in PlayerLoop.objects) {
					if (go.destroyed) continue;
					foreach (Component c in go.components) if (c is Camera cam && cam.enabled && !cam.destroyed && go.activeInHierarchy) return cam;
				}
				return null;
			}
		}

		float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Math.PI / 360); } }
		static float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float nx = v.x / (v.z * TanHalfFov * Aspect), ny = v.y / (v.z * TanHalfFov);
			return new Vector3((nx + 1) * 0.5f * Screen.width, (ny + 1) * 0.5f * Screen.height, v.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 s = WorldToScreenPoint(position);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		// The ray starts on the near clip plane.
		public Ray ScreenPointToRay(Vector3 pos) {
			float nx = pos.x / Screen.width * 2 - 1, ny = pos.y / Screen.height * 2 - 1;
			Vector3 local = new Vector3(nx * TanHalfFov * Aspect, ny * TanHalfFov, 1);
			Vector3 dir = transform.rotation * local;
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}
	}
}
