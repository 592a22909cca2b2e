/*
 * Each frame, casts a ray from the mouse, flattens the hit point to y = 0 and shows its dot
 * product with the +Z unit vector. That product equals the point's z; a hit at (3, 2, 5) shows 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class DotProdTest : MonoBehaviour
{
	public Text dotProdText;
    
	private void Update()
	{
		Debug.DrawLine(Vector3.zero, new Vector3(0, 0, 1f), Color.red);
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit)) {
			Vector3 sp = hit.point;
			Vector3 flatpoint = new Vector3(sp.x, 0, sp.z);
			Debug.DrawLine(Vector3.zero, flatpoint, Color.blue);
			dotProdText.text = Vector3.Dot(new Vector3(0, 0, 1f), flatpoint).ToString();
		}
	}
}
