using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProBuilder2.Common {
	public class pb_Object : MonoBehaviour {
		public void Refresh() { }
		public void RefreshColors() { }
		public void SetFaceColor(pb_Face face, UnityEngine.Color color) { }
		public void SetFaceMaterial(pb_Face[] quad, UnityEngine.Material mat) { }
		public void ToMesh() { }
		public pb_Face[] faces { get; }
		public UnityEngine.Vector3[] vertices { get; }
	}
}
