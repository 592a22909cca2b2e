/*
 * Editor helper extensions: a linear membership test for Transform arrays, a component sum for
 * vectors, and a test for whether a point lies within a camera's view.
 */
using UnityEngine;
using UnityEditor;

namespace ProGrids
{
	public static class PGExtensions
	{
		public static bool Contains(this Transform[] t_arr, Transform t)
		{
			for(int n = 0; n < t_arr.Length; n++)
				if(t_arr[n] == t) return true;
			return false;
		}

		/// <summary>
		/// For (1,2,3) this returns 6.
		/// </summary>
		public static float Sum(this Vector3 v) { return v[0]+v[1]+v[2]; }

		/// <summary>
		/// Viewport x and y within 0..1 mean the point falls inside the screen rectangle, and z
		/// &gt;= 0 means it is in front of the camera; the far clip plane is not tested.
		/// </summary>
		public static bool InFrustum(this Camera cam, Vector3 point)
		{
			Vector3 screenPos = cam.WorldToViewportPoint(point);
			return (
				screenPos.x >= 0f &&
				screenPos.x <= 1f &&
				screenPos.y >= 0f &&
				screenPos.y <= 1f &&
				screenPos.z >= 0f );
		}
	}
}
