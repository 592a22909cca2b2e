/*
 * A delegate type that takes x, y and lower and upper dead zones and returns a Vector2.
 */
using UnityEngine;

namespace InControl
{
	public delegate Vector2 DeadZoneFunc(float x, float y, float lowerDeadZone, float upperDeadZone);
}
