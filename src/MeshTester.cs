/*
 * Generates a scrolling Perlin-noise height field on a size × size grid and uploads it each frame
 * to a mesh on a separate GameObject created in Awake. Awake prepares buffers for one of three
 * paths chosen by the useDynamic, useLists and singleVertices flags. Update must take the same
 * path, because each path relies on what its Awake branch prepared. Every frame Update advances
 * offset, and the chosen path samples Height into heightmap, turns it into vertices and sets
 * triangles, UVs and normals on the mesh. In singleVertices mode neighbouring quads share grid
 * vertices; otherwise each quad owns four vertices of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshTester : MonoBehaviour {

    public Material meshMaterial;

    /// <summary>
    /// Advanced by Update and added to both noise coordinates, so the height field drifts
    /// diagonally over time.
    /// </summary>
    private float offset;
    /// <summary>
    /// Units of offset per second; at the default 5 and Height's 1/30 scale, the noise moves a
    /// sixth of a noise lattice cell per second.
    /// </summary>
    public float speed = 5f;
    public MeshRenderer meshRenderer;
    public MeshFilter meshFilter;
    public Mesh mesh;
    /// <summary>
    /// Samples per side of the grid; heightmap, LoadSizes and every building loop derive their
    /// bounds from it.
    /// </summary>
    private int size = 128;

    public float[,] heightmap;

    public List<Vector3> vertices = new List<Vector3>();
    public List<Vector3> normals = new List<Vector3>();
    public List<Vector2> uvs = new List<Vector2>();

    public List<int> tris = new List<int>();

    /// <summary>
    /// Only this flag starts true, so Awake and Update take the dynamic path unless it is changed.
    /// </summary>
    private bool useDynamic = true;

    public Vector3[] v;   // Verticies
    private Vector3[] n;  // Normals
    public Vector2[] uv;  // UVs
    public int[] t;		  // Tris

    public int debugVCount;

    /// <summary>
    /// Set by LoadSizes: vertex count, index count and the bounds of the vertex-building loops.
    /// </summary>
    private int maxQuadIndex;
    private int maxTriIndex;
    private int maxIndexX;
    private int maxIndexZ;

    private bool refreshUV;
    private bool singleVertices;
    private bool useLists;

    /// <summary>
    /// Corner UVs for the dynamic path, paired with its vertex order (x,z), (x,z+1), (x+1,z+1),
    /// (x+1,z), so u follows x and v follows z.
    /// </summary>
    private Vector2 uv0;
    private Vector2 uv1;
    private Vector2 uv2;
    private Vector2 uv3;


    private MeshParent meshParent;

    private void Awake() {

        // The mesh is drawn by the MeshFilter and MeshRenderer added to this new object, not by
        // components on this one.
        GameObject meshGO = new GameObject();
        meshGO.name = "Mesh";

        meshFilter = meshGO.AddComponent<MeshFilter>();
        mesh = new Mesh();
        mesh.name = "TestMesh";
        
        meshFilter.mesh = mesh;
        // MarkDynamic hints to Unity that the mesh is rewritten often, as every Update does.
        mesh.MarkDynamic();

        heightmap = new float[size, size];

        MeshRenderer meshRend = meshGO.AddComponent<MeshRenderer>();
        // meshMaterial must already be assigned, for example in the Inspector, when Awake runs.
        meshRend.sharedMaterial = meshMaterial;

        uv0 = new Vector2(0f ,0f);
        uv1 = new Vector2(0f, 1f);
        uv2 = new Vector2(1f, 1f);
        uv3 = new Vector2(1f, 0f);

        // The branch chosen here must match the one Update takes.
        if (useDynamic)
        {
            LoadSizes();
            vertices = new List<Vector3>();
            tris = new List<int>();
            uvs = new List<Vector2>();
        }
        else if (useLists) {
            InitListMesh();
            refreshUV = true;
        }
        else {
            InitStaticMesh();
        }
    }

    /// <summary>
    /// Worked numbers for size 128: singleVertices gives 128*128 = 16384 shared vertices; otherwise
    /// 127*127*4 = 64516 vertices. Both give 127*127*6 = 96774 indices. Both vertex counts stay
    /// under the 65535 limit of Unity's default 16-bit index format, which a larger size could
    /// exceed.
    /// </summary>
    private void LoadSizes() {
        if (singleVertices) {
            this.maxQuadIndex = size * size;
            this.maxTriIndex = (size - 1) * (size - 1) * 6;
            this.maxIndexX = size;
            this.maxIndexZ = size;
        }
        else {
            // The bounds stop at size - 1 because each quad reads heightmap at xIndex + 1 and
            // zIndex + 1.
            this.maxQuadIndex = (size - 1) * (size - 1) * 4;
            this.maxTriIndex = (size - 1) * (size - 1) * 6;
            this.maxIndexX = size - 1;
            this.maxIndexZ = size - 1;
        }
    }

    private void InitDynamicMesh() {

    }

    private void InitListMesh() {
        LoadSizes();
        // Prefilled with maxQuadIndex zero vectors so the count matches the index range
        // InitListTris builds.
        vertices = new List<Vector3>(new Vector3[this.maxQuadIndex]);
        Debug.Log("vertices count: " + vertices.Count);
        tris = new List<int>();
        uvs = new List<Vector2>();
        InitListTris();
        InitListUVs();
    }

    private void InitStaticMesh() {
        LoadSizes();

        v = new Vector3[this.maxQuadIndex];
        n = new Vector3[this.maxQuadIndex];
        uv = new Vector2[this.maxQuadIndex];
        t = new int[this.maxTriIndex];

        // Vertices are assigned before triangles so the index array is checked against an existing
        // vertex count; the all-zero indices only reference vertex 0 until InitTris fills t.
        mesh.vertices = v;
        mesh.triangles = t;
        mesh.normals = n;
        mesh.uv = uv;

        InitTris();
        InitUVs();
    }
    
    private void Update() {
        // Scaling by deltaTime keeps the scroll rate independent of frame rate.
        offset += Time.deltaTime * speed;
        if (useDynamic) {
            UpdateDynamicMesh();
        }
        else if (useLists) {
            UpdateListMesh();
        }
        else {
            UpdateStaticMesh();
        }
    }

    private bool Visible(float x, float z) {
        // True where noise sampled at a 1/17 scale exceeds 0.75, which only the upper part of the
        // noise range reaches.
        bool b = Mathf.PerlinNoise((x + offset) / 17f, (z + offset) / 17f) > 0.75f;
        return b;
    }

    private float Height(float x, float z) {
        // Mathf.PerlinNoise returns roughly 0 to 1, so heights fall roughly between 0 and 20
        // units.
        float h = Mathf.PerlinNoise((x + offset) / 30f, (z + offset) / 30f) * 20f;
        return h;
    }

    private Vector3 VectorAt(float x, float z) {
        Vector3 v = new Vector3(x, Height(x,z), z);
        return v;
    }

    /// <summary>
    /// Cross product (b - a) × (c - a), left unnormalized, so its length is twice the triangle's
    /// area. Example: a = (0,0,0), b = (0,0,1), c = (1,0,0) gives (0,1,0).
    /// </summary>
    private Vector3 NormalForTri(Vector3 a, Vector3 b, Vector3 c) {
        Vector3 sa = b - a;
        Vector3 sb = c - a;
        Vector3 xbo = new Vector3(sa.y * sb.z - sa.z * sb.y,
            sa.z * sb.x - sa.x * sb.z,
            sa.x * sb.y - sa.y * sb.x);
        return xbo;
    }

    /// <summary>
    /// Writes one quad over cell (x, z) as the whole content of mesh, replacing what any earlier
    /// call set. Its single normal comes from the first triangle (x,z), (x,z+1), (x+1,z), which for
    /// a flat quad gives the upward result traced at NormalForTri.
    /// </summary>
    private void DrawMeshAt(float x, float z) {
        Mesh m = this.mesh;
        Vector3[] quadVerts = new Vector3[] {
            VectorAt(x, z),
            VectorAt(x + 1, z),
            VectorAt(x, z + 1),
            VectorAt(x + 1, z + 1)
        };
        m.vertices = quadVerts;
        int[] tris = new int[6] { 0, 2, 1, 2, 3, 1 };
        m.triangles = tris;
        Vector3 normal = NormalForTri(quadVerts[tris[0]], quadVerts[tris[1]], quadVerts[tris[2]]);
        Vector3[] normals = new Vector3[] { normal, normal, normal, normal };
        m.normals = normals;
        var uvs = new Vector2[] {
            new Vector2(0f, 0f),
            new Vector2(1f, 0f),
            new Vector2(0f, 1f),
            new Vector2(1f, 1f),
        };
        m.uv = uvs;
    }

    private void InitListTris() {
        int quad = 0;
        if (singleVertices) {
            for (int xIndex = 0; xIndex < size - 1; xIndex++) {
                for (int zIndex = 0; zIndex < size - 1; zIndex++) {
                    // Vertices are laid out x-major, z-minor, so grid point (x, z) has index x *
                    // size + z. Example: xIndex 1, zIndex 2 gives start 130 and triangles
                    // 130,131,259 and 259,258,130, covering points (1,2), (1,3), (2,3), (2,2).
                    int start = xIndex * size + zIndex;
                    tris.Add(start);
                    tris.Add(start + 1);
                    tris.Add(start + size + 1);
                    tris.Add(start + size + 1);
                    tris.Add(start + size);
                    tris.Add(start);
                    quad++;
                }
            }
        }
        else {
            for (int xIndex = 0; xIndex < size - 1; xIndex++) {
                for (int zIndex = 0; zIndex < size - 1; zIndex++) {
                    // Each quad owns vertices quad*4 to quad*4+3 in the order (x,z), (x+1,z),
                    // (x,z+1), (x+1,z+1) written by the list and static updates; 0,2,1 and 2,3,1
                    // split it along the (x+1,z)-(x,z+1) diagonal.
                    tris.Add(quad * 4);
                    tris.Add(quad * 4 + 2);
                    tris.Add(quad * 4 + 1);
                    tris.Add(quad * 4 + 2);
                    tris.Add(quad * 4 + 3);
                    tris.Add(quad * 4 + 1);
                    quad++;
                }
            }
        }
    }

    /// <summary>
    /// Same index layout as InitListTris, written into the fixed array t at six slots per quad.
    /// </summary>
    private void InitTris() {
        int quad = 0;
        if (singleVertices) {
            for (int xIndex = 0; xIndex < size - 1; xIndex++) {
                for (int zIndex = 0; zIndex < size - 1; zIndex++) {
                    int start = xIndex * size + zIndex;
                    t[quad * 6] = start;
                    t[quad * 6 + 1] = start + 1;
                    t[quad * 6 + 2] = start + size + 1;
                    t[quad * 6 + 3] = start + size + 1;
                    t[quad * 6 + 4] = start + size;
                    t[quad * 6 + 5] = start;
                    quad++;
                }
            }
        }
        else {
            for (int xIndex = 0; xIndex < size - 1; xIndex++) {
                for (int zIndex = 0; zIndex < size - 1; zIndex++) {
                    t[quad * 6] = quad * 4;
                    t[quad * 6 + 1] = quad * 4 + 2;
                    t[quad * 6 + 2] = quad * 4 + 1;
                    t[quad * 6 + 3] = quad * 4 + 2;
                    t[quad * 6 + 4] = quad * 4 + 3;
                    t[quad * 6 + 5] = quad * 4 + 1;
                    quad++;
                }
            }
        }
        mesh.triangles = t;
    }


    private void InitListUVs() {
        if (singleVertices) {
            for (int xIndex = 0; xIndex < size; xIndex++) {
                for (int zIndex = 0; zIndex < size; zIndex++) {
                    // Grid coordinates used as UVs, so one texture repeat spans each cell when the
                    // texture wraps.
                    uvs.Add(new Vector2(xIndex, zIndex));
                }
            }
        }
        else {
            for (int xIndex = 0; xIndex < size - 1; xIndex++) {
                for (int zIndex = 0; zIndex < size - 1; zIndex++) {
                    // Each quad maps the whole texture, in the same per-quad vertex order as the
                    // triangles above.
                    uvs.Add(new Vector2(0, 0));
                    uvs.Add(new Vector2(1, 0));
                    uvs.Add(new Vector2(0, 1));
                    uvs.Add(new Vector2(1, 1));
                }
            }
        }
    }

    private void InitUVs() {
        int quad = 0;
        if (singleVertices) {
            for (int xIndex = 0; xIndex < size; xIndex++) {
                for (int zIndex = 0; zIndex < size; zIndex++) {
                    uv[quad] = new Vector2(xIndex, zIndex);
                    quad++;
                }
            }
        }
        else {
            for (int xIndex = 0; xIndex < size - 1; xIndex++) {
                for (int zIndex = 0; zIndex < size - 1; zIndex++) {
                    uv[quad * 4] = (new Vector2(0, 0));
                    uv[quad * 4 + 1] = (new Vector2(1, 0));
                    uv[quad * 4 + 2] = (new Vector2(0, 1));
                    uv[quad * 4 + 3] = (new Vector2(1, 1));
                    quad++;
                }
            }
        }
        Debug.Log("Uv len " + uv.Length);
        Debug.Log("vert len " + mesh.vertices.Length);
        // Assigned after the vertices so the UV array length matches the vertex count.
        mesh.uv = uv;
    }

    /// <summary>
    /// Rebuilds every buffer from scratch each frame, so it needs only the sizes from LoadSizes and
    /// no index layout from Awake.
    /// </summary>
    private void UpdateDynamicMesh() {
        Mesh m = this.mesh;
        vertices.Clear();
        tris.Clear();
        uvs.Clear();
        // The full size × size heightmap is sampled first, because the quad loop below reads
        // neighbouring samples from it.
        for (int xIndex = 0; xIndex < size; xIndex++) {
            for (int zIndex = 0; zIndex < size; zIndex++) {
                heightmap[xIndex, zIndex] = Height(xIndex, zIndex);
            }
        }
        for (int xIndex = 0; xIndex < maxIndexX; xIndex++) {
            for (int zIndex = 0; zIndex < maxIndexZ; zIndex++) {
                float fx = xIndex;
                float fz = zIndex;
                if (singleVertices) {
                    vertices.Add(new Vector3(fx, heightmap[xIndex, zIndex], fz));
                    uvs.Add(new Vector2(fx, fz));
                }
                else {
                    // start is this quad's first vertex, so triangles start, +1, +2 and +2, +3,
                    // start split the quad along its (x,z)-(x+1,z+1) diagonal.
                    int start = vertices.Count;
                    vertices.Add(new Vector3(fx, heightmap[xIndex, zIndex], fz));
                    vertices.Add(new Vector3(fx, heightmap[xIndex, zIndex + 1], fz + 1));
                    vertices.Add(new Vector3(fx + 1, heightmap[xIndex + 1, zIndex + 1], fz + 1));
                    vertices.Add(new Vector3(fx + 1, heightmap[xIndex + 1, zIndex], fz));
                    // Add UVs in order
                    uvs.Add(uv0);
                    uvs.Add(uv1);
                    uvs.Add(uv2);
                    uvs.Add(uv3);
                    // Add triangles in order
                    tris.Add(start);
                    tris.Add(start + 1);
                    tris.Add(start + 2);
                    tris.Add(start + 2);
                    tris.Add(start + 3);
                    tris.Add(start);
                }
            }
        }
        debugVCount = vertices.Count;
        // Vertices are set before triangles so the indices are checked against the new vertex
        // count; RecalculateNormals comes last because it reads both. With four vertices per quad,
        // normals are not averaged across quad edges.
        m.SetVertices(vertices);
        m.SetTriangles(tris, 0);
        m.SetUVs(0, uvs);
        m.RecalculateNormals();
    }

    /// <summary>
    /// Refreshes only vertex positions; tris and uvs are reused from InitListMesh, so the number of
    /// vertices added here must stay equal to maxQuadIndex.
    /// </summary>
    private void UpdateListMesh() {
        Mesh m = this.mesh;
        int quad = 0;
        vertices.Clear();
        for (int xIndex = 0; xIndex < size; xIndex++) {
            for (int zIndex = 0; zIndex < size; zIndex++) {
                heightmap[xIndex, zIndex] = Height(xIndex, zIndex);
            }
        }
        for (int xIndex = 0; xIndex < maxIndexX; xIndex++) {
            for (int zIndex = 0; zIndex < maxIndexZ; zIndex++) {
                float fx = xIndex;
                float fz = zIndex;
                if (singleVertices) {
                    vertices.Add(new Vector3(fx, heightmap[xIndex, zIndex], fz));
                }
                else {
                    vertices.Add(new Vector3(fx, heightmap[xIndex, zIndex], fz));
                    vertices.Add(new Vector3(fx + 1, heightmap[xIndex + 1, zIndex], fz));
                    vertices.Add(new Vector3(fx, heightmap[xIndex, zIndex + 1], fz + 1));
                    vertices.Add(new Vector3(fx + 1, heightmap[xIndex + 1, zIndex + 1], fz + 1));
                }
                quad++;
            }
        }
        mesh.SetVertices(vertices);
        mesh.SetTriangles(tris, 0);
        mesh.SetUVs(0, uvs);
        m.RecalculateNormals();
    }

    /// <summary>
    /// Overwrites v in place and reassigns it together with t, which InitTris filled once; the UVs
    /// stay as InitUVs set them.
    /// </summary>
    private void UpdateStaticMesh() {
        Mesh m = this.mesh;
        int quad = 0;
        for (int xIndex = 0; xIndex < size; xIndex++) {
            for (int zIndex = 0; zIndex < size; zIndex++) {
                heightmap[xIndex, zIndex] = Height(xIndex, zIndex);
            }
        }
        for (int xIndex = 0; xIndex < maxIndexX; xIndex++) {
            for (int zIndex = 0; zIndex < maxIndexZ; zIndex++) {
                float fx = xIndex;
                float fz = zIndex;
                if (singleVertices) {
                    v[quad] = new Vector3(fx, heightmap[xIndex, zIndex], fz);
                }
                else {
                    v[quad * 4] = (new Vector3(fx, heightmap[xIndex, zIndex], fz));
                    v[quad * 4 + 1] = (new Vector3(fx + 1, heightmap[xIndex + 1, zIndex], fz));
                    v[quad * 4 + 2] = (new Vector3(fx, heightmap[xIndex, zIndex + 1], fz + 1));
                    v[quad * 4 + 3] = (new Vector3(fx + 1, heightmap[xIndex + 1, zIndex + 1], fz + 1));
                }
                quad++;
            }
        }
        m.vertices = v;
        m.triangles = t;
        m.RecalculateNormals();
    }


    /// <summary>
    /// Calls DrawMeshAt for cell origins 0 to 49 on both axes.
    /// </summary>
    private void CreateMesh() {
        for (int x = 0; x < 50; x++) {
            for (int z = 0; z < 50; z++) {
                DrawMeshAt(x, z);
            }
        }
    }

}
