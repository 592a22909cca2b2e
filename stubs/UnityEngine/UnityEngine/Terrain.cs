// Stand-in for Unity's engine: Terrain and TerrainData, holding heights, texture (alphamap) layers, detail layers
// and tree instances as plain data. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct TreeInstance {
		public Vector3 position;
		public float widthScale;
		public float heightScale;
		public float rotation;
		public int prototypeIndex;
	}

	public sealed class TreePrototype {
		public GameObject prefab;
	}

	public sealed class SplatPrototype {
		public Texture2D texture;
		public Vector2 tileSize = new Vector2(15, 15);
	}

	public sealed class DetailPrototype {
		public GameObject prototype;
		public Texture2D prototypeTexture;
	}

	public class Terrain : Behaviour {
		public TerrainData terrainData { get; set; }
		public float detailObjectDistance { get; set; } = 80;

		// The height below a world position, relative to the terrain's own position.
		public float SampleHeight(Vector3 worldPosition) {
			Vector3 p = worldPosition - transform.position;
			return terrainData.HeightAt(p.x, p.z);
		}

		public static GameObject CreateTerrainGameObject(TerrainData assignTerrain) {
			GameObject go = new GameObject("Terrain");
			go.AddComponent<Terrain>().terrainData = assignTerrain;
			go.AddComponent<TerrainCollider>().terrainData = assignTerrain;
			return go;
		}
	}

	// Grids are indexed [y, x], y running along the terrain's z axis, as in Unity; heights are 0..1 of size.y.
	public class TerrainData : Object {
		float[,] heights = new float[33, 33];
		float[,,] alphamaps = new float[16, 16, 1];
		SplatPrototype[] splats = new SplatPrototype[0];
		DetailPrototype[] details = new DetailPrototype[0];
		List<int[,]> detailLayers = new List<int[,]>();
		TreeInstance[] trees = new TreeInstance[0];

		public Vector3 size { get; set; } = new Vector3(1000, 600, 1000);
		public TreePrototype[] treePrototypes { get; set; } = new TreePrototype[0];

		public int heightmapResolution {
			get { return heights.GetLength(0); }
			// Here any value is used as given and the grid restarts at all zeros; Unity rounds the
			// resolution to a power of two plus one within a fixed range.
			set { heights = new float[value, value]; }
		}

		public float[,] GetHeights(int xBase, int yBase, int width, int height) {
			float[,] result = new float[height, width];
			for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) result[y, x] = heights[yBase + y, xBase + x];
			return result;
		}

		public void SetHeights(int xBase, int yBase, float[,] heights) {
			for (int y = 0; y < heights.GetLength(0); y++) {
				for (int x = 0; x < heights.GetLength(1); x++) this.heights[yBase + y, xBase + x] = Mathf.Clamp01(heights[y, x]);
			}
		}

		public float GetHeight(int x, int y) {
			int last = heightmapResolution - 1;
			return heights[Mathf.Clamp(y, 0, last), Mathf.Clamp(x, 0, last)] * size.y;
		}

		// x and y from 0 to 1 across the terrain.
		public float GetInterpolatedHeight(float x, float y) {
			int last = heightmapResolution - 1;
			float fx = Mathf.Clamp01(x) * last, fy = Mathf.Clamp01(y) * last;
			int ix = Math.Min((int)fx, Math.Max(last - 1, 0)), iy = Math.Min((int)fy, Math.Max(last - 1, 0));
			int jx = Math.Min(ix + 1, last), jy = Math.Min(iy + 1, last);
			float tx = fx - ix, ty = fy - iy;
			float h0 = heights[iy, ix] + (heights[iy, jx] - heights[iy, ix]) * tx;
			float h1 = heights[jy, ix] + (heights[jy, jx] - heights[jy, ix]) * tx;
			return (h0 + (h1 - h0) * ty) * size.y;
		}

		internal float HeightAt(float localX, float localZ) {
			return GetInterpolatedHeight(localX / size.x, localZ / size.z);
		}

		public int alphamapResolution {
			get { return alphamaps.GetLength(0); }
			set { alphamaps = NewAlphamaps(value, alphamapLayers); }
		}
		public int alphamapLayers { get { return alphamaps.GetLength(2); } }

		public SplatPrototype[] splatPrototypes {
			get { return splats; }
			set {
				splats = value;
				alphamaps = NewAlphamaps(alphamapResolution, Math.Max(1, value.Length));
			}
		}

		// The first layer starts fully weighted.
		static float[,,] NewAlphamaps(int resolution, int layers) {
			float[,,] maps = new float[resolution, resolution, layers];
			for (int y = 0; y < resolution; y++) for (int x = 0; x < resolution; x++) maps[y, x, 0] = 1;
			return maps;
		}

		public float[,,] GetAlphamaps(int x, int y, int width, int height) {
			float[,,] result = new float[height, width, alphamapLayers];
			for (int j = 0; j < height; j++) {
				for (int i = 0; i < width; i++) for (int l = 0; l < alphamapLayers; l++) result[j, i, l] = alphamaps[y + j, x + i, l];
			}
			return result;
		}

		public void SetAlphamaps(int x, int y, float[,,] map) {
			for (int j = 0; j < map.GetLength(0); j++) {
				for (int i = 0; i < map.GetLength(1); i++) for (int l = 0; l < map.GetLength(2); l++) alphamaps[y + j, x + i, l] = map[j, i, l];
			}
		}

		public int detailResolution { get; private set; }

		public DetailPrototype[] detailPrototypes {
			get { return details; }
			set {
				details = value;
				NewDetailLayers();
			}
		}

		/// <summary>
		/// resolutionPerPatch is ignored here; Unity keeps it as the detail resolution per patch.
		/// </summary>
		public void SetDetailResolution(int detailResolution, int resolutionPerPatch) {
			this.detailResolution = detailResolution;
			NewDetailLayers();
		}

		void NewDetailLayers() {
			detailLayers = new List<int[,]>();
			foreach (DetailPrototype d in details) detailLayers.Add(new int[detailResolution, detailResolution]);
		}

		public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer) {
			int[,] result = new int[height, width];
			for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) result[y, x] = detailLayers[layer][yBase + y, xBase + x];
			return result;
		}

		public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details) {
			for (int y = 0; y < details.GetLength(0); y++) {
				for (int x = 0; x < details.GetLength(1); x++) detailLayers[layer][yBase + y, xBase + x] = details[y, x];
			}
		}

		public TreeInstance[] treeInstances {
			get { return (TreeInstance[])trees.Clone(); }
			set { trees = (TreeInstance[])value.Clone(); }
		}
	}
}
