/*
 * AnimateFrom stores the endpoints; every frame the object moves to the end point and its particle
 * system is stopped.
 */
using UnityEngine;

public class LogicTransmissionParticles : MonoBehaviour
{
	public ParticleSystem particles;
	private Vector3 start;
	private Vector3 end;

	public void AnimateFrom(Vector3 start, Vector3 end)
	{
		this.start = start;
		this.end = end;
	}

	private void Update()
	{
		transform.position = end;
		particles.Stop();
	}
}
