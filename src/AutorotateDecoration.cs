/*
 * Spins its object each frame by rotationSpeed degrees per second around each axis.
 */
using UnityEngine;

public class AutorotateDecoration : MonoBehaviour
{
	public Vector3 rotationSpeed;
	
	void Update ()
	{
		transform.Rotate(rotationSpeed * Time.deltaTime);
	}
}
