/*
 * Demo that builds a ProBuilder plane travel units wide and moves this object along a Perlin noise
 * path over it. Each frame it resets the previously highlighted face to white and colours the face
 * whose centre is nearest blue. Start creates and places the plane and the camera. Update runs the
 * search, using FaceCenter to average each face's vertices.
 */
using UnityEngine;
using ProBuilder2.Common;

public class HighlightNearestFace : MonoBehaviour
{
  pb_Object target;
  pb_Face nearest;
  public float travel = 50f;
  public float speed = 1f * 0.2f;

  void Start() {
      target = pb_ShapeGenerator.PlaneGenerator(travel, travel, 25, 25, Axis.Up, false);
      target.SetFaceMaterial(target.faces, pb_Constant.DefaultMaterial);
      // Moves the plane by half of travel on x and z so it sits under the 0..travel range that the
      // noise path covers.
      target.transform.position = new Vector3(travel * 0.5f, 0f, travel * 0.5f);
      target.ToMesh();
      target.Refresh();

      // position the camera
      Camera cam = Camera.main;
      cam.transform.position = new Vector3(25f, 40f, 0);
      cam.transform.localRotation = Quaternion.Euler(new Vector3(65f, 0f, 0f));
  }

  void Update()
  {
    // PerlinNoise returns values near 0..1, so with travel 50, x and z stay roughly within 0..50
    // at height 2. The +1 shift makes z follow a different curve from x; with speed 0.2, the noise
    // input at 10 seconds is 2.
    float noise = Time.time * speed;
    Vector3 travelPosition = new Vector3(
       Mathf.PerlinNoise(noise, noise) * travel,
       2f,
       Mathf.PerlinNoise(noise + 1f, noise + 1f) * travel);
    this.transform.position = travelPosition;

    if (target == null)
    {
      Debug.LogWarning("Missing the ProBuilder Mesh target!");
      return;
    }

    // Distances are measured in the plane's local space, where its vertex positions are stored.
    Vector3 localPosition = target.transform.InverseTransformPoint(this.transform.position);

    if (nearest != null)
      target.SetFaceColor(nearest, Color.white); // Reset the last highlighted face's color to white

    int len = target.faces.Length;
    float distance = Mathf.Infinity;
    // Starting from the first face means the plane must have at least one face.
    nearest = target.faces[0];

    for (int i = 0; i < len; i++)
    {
      float dist = Vector3.Distance(localPosition, FaceCenter(target, target.faces[i]));

      if (dist < distance)
      {
        distance = dist;
        nearest = target.faces[i];
      }
    }

    target.SetFaceColor(nearest, Color.blue);
    target.RefreshColors();
  }

  /// <summary>
  /// Averages the face's distinct vertex positions, so a quad with corners (0,0,0), (2,0,0),
  /// (0,0,2) and (2,0,2) gives (1,0,1), and a shared index is counted once.
  /// </summary>
  private Vector3 FaceCenter(pb_Object pb, pb_Face face)
  {
    Vector3[] verts = pb.vertices;
    Vector3 center = Vector3.zero;

    foreach (int i in face.distinctIndices) {
      center.x += verts[i].x;
      center.y += verts[i].y;
      center.z += verts[i].z;
    }

    center.x /= face.distinctIndices.Length;
    center.y /= face.distinctIndices.Length;
    center.z /= face.distinctIndices.Length;
    return center;
  }
}
