/*
 * Marks itself dead when its up axis tilts more than about 26 degrees from world up (dot below
 * 0.9), or when something with a Bullet component hits it.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
	public bool isAlive;
	public Rigidbody attachedRigidbody;

	private void Awake()
	{
		isAlive = true;
	}

	private void Update()
	{
		if (isAlive && Vector3.Dot(Vector3.up, transform.up) < 0.9f) {
			isAlive = false;
		}
	}

	private void OnCollisionEnter(Collision c)
	{
		Bullet b = c.gameObject.GetComponent<Bullet>();
		if (null != b) {
			isAlive = false;
		}
	}
}
