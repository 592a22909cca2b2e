/*
 * Draws preview lines with a LineRenderer, either as a straight two-point pointer or as a 25-point
 * arc lifted by a sine bulge. It also queries the drawn points for the nearest vertex and for a
 * middle point.
 */
using UnityEngine;

public class PreviewLine : MonoBehaviour {
	public LineRenderer lineRenderer;

	public void SetThinPointer(Vector3 start, Vector3 end)
	{
		lineRenderer.startWidth = 0.1f;
		lineRenderer.endWidth = 0.1f;
		lineRenderer.startColor = Color.white;
		lineRenderer.endColor = Color.white;

		int numPoints = 2; 
		lineRenderer.positionCount = numPoints;

		lineRenderer.SetPosition(0, start);
		lineRenderer.SetPosition(1, end);
	}

	/// <summary>
	/// Returns the nearest stored vertex, not the nearest point on a segment; squared distances
	/// give the same ordering without square roots, and ties keep the earlier index.
	/// </summary>
	public Vector3 ClosestPointTo(Vector3 worldPos)
	{
		float closestDistance = float.PositiveInfinity;
		int closestIndex = 0;
		for (int i = 0; i < lineRenderer.positionCount; i++)
		{
			float distance = Vector3.SqrMagnitude(worldPos - lineRenderer.GetPosition(i));
			if (distance < closestDistance)
			{
				closestDistance = distance;
				closestIndex = i;
			}
		}
		return lineRenderer.GetPosition(closestIndex);
	}

	public Vector3 Midpoint()
	{
		if(lineRenderer.positionCount == 2)
		{
			return Vector3.Lerp(lineRenderer.GetPosition(0), lineRenderer.GetPosition(1), 0.5f);
		}
		else if (lineRenderer.positionCount > 2)
		{
			// Integer division picks the middle vertex, e.g. index 12 of the 25 that SetArc draws.
			int midIndex = (lineRenderer.positionCount / 2);
			return lineRenderer.GetPosition(midIndex);
		}
		return Vector3.zero;
		
	}

	/// <summary>
	/// The sine bulge is 0 at both ends and peaks 3 units up at i = 12, where lerpT is 12/24 = 0.5;
	/// width widens from 0.1 to 1 and color runs from white to green.
	/// </summary>
	public void SetArc(Vector3 start, Vector3 end)
	{
		int numPoints = 25; 
		lineRenderer.positionCount = numPoints;
		lineRenderer.startWidth = 0.1f;
		lineRenderer.endWidth = 1f;
		lineRenderer.startColor = Color.white;
		lineRenderer.endColor = Color.green;
		for(int i = 0; i < numPoints; i++)
		{
			float lerpT = (float)i / (numPoints - 1f);
			Vector3 pos = Vector3.Lerp(start, end, lerpT);
			float bulge = Mathf.Sin(lerpT * Mathf.PI) * 3f;
			lineRenderer.SetPosition(i, pos + new Vector3(0f, bulge, 0f));
		}
	}

	/// <summary>
	/// Points before index 13 run from start toward mid, point 13 sits exactly on mid, and later
	/// points run from mid toward end; a sine bulge of up to 1 unit lifts the whole curve.
	/// </summary>
	public void SetArc(Vector3 start, Vector3 mid, Vector3 end)
	{
		int numPoints = 25;
		int midPoint = 13;
		lineRenderer.positionCount = numPoints;
		lineRenderer.startWidth = 0.1f;
		lineRenderer.endWidth = 1f;
		lineRenderer.startColor = Color.white;
		lineRenderer.endColor = Color.green;
		for (int i = 0; i < numPoints; i++)
		{
			Vector3 pos;
			if(i < midPoint)
			{
				float lerpA = Mathf.InverseLerp(0, midPoint, i);
				pos = Vector3.Lerp(start, mid, lerpA);
			}
			else if (i == midPoint)
			{
				pos = mid;
			}
			else
			{
				float lerpB = Mathf.InverseLerp(midPoint, numPoints, i);
				pos = Vector3.Lerp(mid, end, lerpB);
			}


			float lerpT = (float)i / (numPoints - 1f);
			float bulge = Mathf.Sin(lerpT * Mathf.PI) * 1f;
			lineRenderer.SetPosition(i, pos + new Vector3(0f, bulge, 0f));
		}
	}



}
