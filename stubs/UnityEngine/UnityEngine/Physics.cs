// Stand-in for Unity's engine: Physics.Raycast against the enabled colliders of active scene objects
// (boxes, meshes and terrain heights). No simulation.
using System;

namespace UnityEngine {
	public struct RaycastHit {
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		/// <summary>
		/// This is always the collider's transform here; Unity gives the transform of the attached
		/// Rigidbody when the collider has one.
		/// </summary>
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics {
		const int IgnoreRaycastLayer = 2;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			return Raycast(ray, out hitInfo, Mathf.Infinity, ~(1 << IgnoreRaycastLayer));
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			return Raycast(ray, out hitInfo, maxDistance, ~(1 << IgnoreRaycastLayer));
		}

		// The nearest hit within maxDistance on the layers in layerMask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = default;
			float best = maxDistance;
			bool found = false;
			foreach (GameObject go in PlayerLoop.objects) {
				if (go.destroyed || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.components) {
					if (c is Collider col && col.enabled && !col.destroyed && go.activeInHierarchy && col.Hit(ray, out float d, out Vector3 n) && d <= best) {
						best = d;
						found = true;
						hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = col };
					}
				}
			}
			return found;
		}
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;

		internal virtual bool Hit(Ray ray, out float distance, out Vector3 normal) {
			distance = 0;
			normal = Vector3.zero;
			return false;
		}

		// The ray in the transform's local space; a point at t along it is the world point at t.
		internal Ray LocalRay(Ray ray, out Vector3 dir) {
			dir = transform.InverseTransformVector(ray.direction);
			return new Ray { origin = transform.InverseTransformPoint(ray.origin), direction = dir };
		}

		internal Vector3 WorldNormal(Vector3 localNormal) {
			Vector3 s = transform.lossyScale;
			return (transform.rotation * new Vector3(localNormal.x / s.x, localNormal.y / s.y, localNormal.z / s.z)).normalized;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override bool Hit(Ray ray, out float distance, out Vector3 normal) {
			Ray local = LocalRay(ray, out Vector3 dir);
			float tMin = 0, tMax = float.MaxValue;
			int axis = -1;
			float sign = 0;
			distance = 0;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++) {
				float lo = center[i] - size[i] * 0.5f, hi = center[i] + size[i] * 0.5f, o = local.origin[i];
				if (Math.Abs(dir[i]) < 1E-12f) {
					if (o < lo || o > hi) return false;
					continue;
				}
				float t1 = (lo - o) / dir[i], t2 = (hi - o) / dir[i];
				float s = -1;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1; }
				if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			// Rays that start inside the box do not hit it, as in Unity.
			if (axis < 0) return false;
			Vector3 n = Vector3.zero;
			n[axis] = sign;
			distance = tMin;
			normal = WorldNormal(n);
			return true;
		}
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh { get; set; }

		// Front faces only (clockwise seen from the front), as Unity's ray queries.
		internal override bool Hit(Ray ray, out float distance, out Vector3 normal) {
			distance = float.MaxValue;
			normal = Vector3.zero;
			if (sharedMesh == null) return false;
			Ray local = LocalRay(ray, out Vector3 dir);
			Vector3[] v = sharedMesh.verts;
			int[] tris = sharedMesh.tris;
			bool found = false;
			for (int i = 0; i + 2 < tris.Length; i += 3) {
				Vector3 a = v[tris[i]], e1 = v[tris[i + 1]] - a, e2 = v[tris[i + 2]] - a;
				Vector3 n = Vector3.Cross(e1, e2);
				if (Vector3.Dot(n, dir) >= 0) continue;
				Vector3 p = Vector3.Cross(dir, e2);
				float det = Vector3.Dot(e1, p);
				if (Math.Abs(det) < 1E-12f) continue;
				Vector3 s = local.origin - a;
				float u = Vector3.Dot(s, p) / det;
				if (u < 0 || u > 1) continue;
				Vector3 q = Vector3.Cross(s, e1);
				float w = Vector3.Dot(dir, q) / det;
				if (w < 0 || u + w > 1) continue;
				float t = Vector3.Dot(e2, q) / det;
				if (t >= 0 && t < distance) {
					distance = t;
					normal = WorldNormal(n);
					found = true;
				}
			}
			return found;
		}
	}

	public class TerrainCollider : Collider {
		public TerrainData terrainData { get; set; }

		// Marches along the ray over the height grid, then narrows the crossing down.
		internal override bool Hit(Ray ray, out float distance, out Vector3 normal) {
			distance = 0;
			normal = Vector3.up;
			TerrainData data = terrainData;
			if (data == null) return false;
			Vector3 origin = transform.position, size = data.size;
			float tEnter = 0, tExit = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				float lo = origin[i], hi = origin[i] + size[i], o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1E-12f) {
					if (o < lo || o > hi) return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				tEnter = Math.Max(tEnter, t1);
				tExit = Math.Min(tExit, t2);
			}
			if (tEnter > tExit) return false;
			float cell = Math.Min(size.x, size.z) / Math.Max(1, data.heightmapResolution - 1);
			int steps = (int)Math.Min(100000, Math.Ceiling((tExit - tEnter) / (cell * 0.25f)) + 1);
			float prevT = tEnter;
			for (int i = 0; i <= steps; i++) {
				float t = tEnter + (tExit - tEnter) * i / steps;
				if (Above(ray, t, origin, data) > 0) {
					prevT = t;
					continue;
				}
				float lo = prevT, hi = t;
				for (int k = 0; k < 30 && i > 0; k++) {
					float mid = (lo + hi) * 0.5f;
					if (Above(ray, mid, origin, data) <= 0) hi = mid; else lo = mid;
				}
				distance = hi;
				Vector3 p = ray.GetPoint(hi) - origin;
				float e = cell * 0.5f;
				float dx = data.HeightAt(p.x + e, p.z) - data.HeightAt(p.x - e, p.z);
				float dz = data.HeightAt(p.x, p.z + e) - data.HeightAt(p.x, p.z - e);
				normal = new Vector3(-dx, 2 * e, -dz).normalized;
				return true;
			}
			return false;
		}

		static float Above(Ray ray, float t, Vector3 origin, TerrainData data) {
			Vector3 p = ray.GetPoint(t) - origin;
			return p.y - data.HeightAt(p.x, p.z);
		}
	}
}
