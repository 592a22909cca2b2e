// Stand-in for Unity's engine: meshes, renderers, materials, textures, sprites, lines, text meshes, lights,
// particles and the canvas. They hold their data and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object { }
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Sprite : Object { }
	public class Light : Behaviour { }
	public class Canvas : Behaviour { }

	public class Material : Object {
		Dictionary<string, object> properties = new Dictionary<string, object>();
		Shader shader;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			shader = source.shader;
			name = source.name;
			properties = new Dictionary<string, object>(source.properties);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture {
			get { return properties.TryGetValue("_MainTex", out object t) ? t as Texture : null; }
			set { properties["_MainTex"] = value; }
		}
		public Vector2 mainTextureScale {
			get { return properties.TryGetValue("_MainTex scale", out object s) ? (Vector2)s : new Vector2(1, 1); }
			set { properties["_MainTex scale"] = value; }
		}

		public Color GetColor(string name) { return properties.TryGetValue(name, out object c) ? (Color)c : Color.white; }
		public void SetColor(string name, Color value) { properties[name] = value; }
		public void SetFloat(string name, float value) { properties[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { properties[name + " offset"] = value; }

		internal override Object CloneAsset() { return new Material(this); }
	}

	public class Mesh : Object {
		internal Vector3[] verts = new Vector3[0];
		internal int[] tris = new int[0];
		Vector3[] norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		/// <summary>
		/// Setting triangles here leaves bounds as they were; Unity recalculates the bounds when a
		/// triangle array is assigned.
		/// </summary>
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public Bounds bounds { get; set; }

		public void SetVertices(List<Vector3> inVertices) { verts = inVertices.ToArray(); }
		/// <summary>
		/// Here submesh is ignored, the list replaces all triangles and bounds are not
		/// recalculated; Unity sets only the given submesh and by default recalculates bounds.
		/// </summary>
		public void SetTriangles(List<int> triangles, int submesh) { tris = triangles.ToArray(); }
		/// <summary>
		/// UVs for channels other than 0 are dropped here; Unity stores them as the mesh's further
		/// UV sets.
		/// </summary>
		public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) this.uvs = uvs.ToArray(); }
		public void MarkDynamic() { }

		// Area-weighted face normals summed at each vertex.
		public void RecalculateNormals() {
			norms = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3) {
				Vector3 n = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]);
				for (int k = 0; k < 3; k++) norms[tris[i + k]] += n;
			}
			for (int i = 0; i < norms.Length; i++) norms[i] = norms[i].normalized;
		}

		public void RecalculateBounds() {
			if (verts.Length == 0) {
				bounds = new Bounds();
				return;
			}
			Vector3 min = verts[0], max = verts[0];
			foreach (Vector3 v in verts) {
				for (int k = 0; k < 3; k++) {
					min[k] = Math.Min(min[k], v[k]);
					max[k] = Math.Max(max[k], v[k]);
				}
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public class MeshFilter : Component {
		Mesh shared;
		[NonSerialized] bool ownsMesh;

		public Mesh sharedMesh { get { return shared; } set { shared = value; ownsMesh = false; } }

		// This filter's own copy of the shared mesh, made on first use.
		public Mesh mesh {
			get {
				if (!ownsMesh) {
					shared = shared == null ? new Mesh() : Object.Instantiate(shared);
					ownsMesh = true;
				}
				return shared;
			}
			set { shared = value; ownsMesh = true; }
		}
	}

	public class Renderer : Component {
		Material shared;
		[NonSerialized] bool ownsMaterial;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get { return shared; } set { shared = value; ownsMaterial = false; } }

		// This renderer's own copy of the shared material, made on first use.
		public Material material {
			get {
				if (!ownsMaterial && shared != null) {
					shared = new Material(shared) { name = shared.name + " (Instance)" };
					ownsMaterial = true;
				}
				return shared;
			}
			set { shared = value; ownsMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class LineRenderer : Renderer {
		// A new line has two points, as in Unity.
		Vector3[] positions = new Vector3[2];

		public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, value); } }
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public float startWidth { get; set; } = 1;
		public float endWidth { get; set; } = 1;
		public float widthMultiplier { get; set; } = 1;

		public Vector3 GetPosition(int index) { return positions[index]; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public enum TextAnchor {
		UpperLeft = 0,
		MiddleCenter = 4,
	}

	public enum TextAlignment {
		Left = 0,
		Center = 1,
	}

	public class TextMesh : Component {
		public string text { get; set; } = "";
		public int fontSize { get; set; }
		public Color color { get; set; } = Color.white;
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
	}

	public class ParticleSystem : Component {
		MinMaxGradient startColor = new MinMaxGradient(Color.white, Color.white);
		bool playing = true;

		public MainModule main { get { return new MainModule { system = this }; } }
		public void Stop() { playing = false; }

		public struct MainModule {
			internal ParticleSystem system;
			public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value; } }
		}

		public struct MinMaxGradient {
			public Color colorMin;
			public Color colorMax;

			public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; }
		}
	}
}
