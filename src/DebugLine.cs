/*
 * Holds a segment's endpoints and color and draws it with Debug.DrawLine for a given duration.
 */
using UnityEngine;

public class DebugLine
{
	public Vector3 start;
	public Vector3 end;
	public Color color;

	public DebugLine(Vector3 start, Vector3 end, Color color)
	{
		this.start = start;
		this.end = end;
		this.color = color;
	}

	public void Draw(float duration)
	{
		Debug.DrawLine(start, end, color, duration);
	}
}
