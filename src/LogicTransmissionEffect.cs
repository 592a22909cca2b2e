/*
 * Draws a colored line between two points raised slightly above them. Its width shrinks from 0.5
 * toward 0 over maxLifetime seconds of menu time, then the object is destroyed; halfway through,
 * at 0.125 s, the width is 0.25.
 */
using UnityEngine;

public class LogicTransmissionEffect : MonoBehaviour
{
	public static float maxLifetime = 0.25f;
	public LineRenderer renderer;

	private float lifetime;

	private void Update()
	{
		lifetime += TimeManager.deltaMenuTime;
		renderer.widthMultiplier = (1f - lifetime / maxLifetime) * 0.5f;
		if (lifetime > maxLifetime) {
			Object.Destroy(gameObject);
		}
	}

	public void AnimateFrom(Vector3 start, Vector3 end, Color c)
	{
		renderer.startColor = c;
		renderer.endColor = c;
		renderer.SetPosition(0, start + new Vector3(0, 0.5f, 0));
		renderer.SetPosition(1, end + new Vector3(0, 0.4f, 0));
	}
}
