/*
 * Spins its object by -Speed degrees per second about the world Z axis while active, so 180 at 60
 * fps turns 3 degrees a frame. The cor flag keeps a single coroutine running across enable and
 * disable.
 */
using UnityEngine;
using System.Collections;

public class LoadingIndicator : MonoBehaviour
{
	public float Speed = 180.0f;
	bool  cor = false;
	
	void OnEnable()
	{
		if(!cor)
		{
			cor = true;
			StartCoroutine(Rotate());
		}
	}
	
	void OnDisable()
	{
		cor = false;
	}
	
	IEnumerator Rotate()
	{
		yield return null;
		while(this.gameObject.activeSelf)
		{
			this.transform.Rotate(Vector3.forward, -Speed * Time.deltaTime, Space.World);
			yield return null;
		}
		
		cor = false;
	}
}
