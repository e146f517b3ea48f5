/*
 * Destroys its own GameObject on Awake when Metal is reported unsupported.
 */
using UnityEngine;

public class DeleteIfNotMetal : MonoBehaviour
{
	private void Awake()
	{
		if (!QualitySetter.Instance.MetalSupported)
		{
			Object.Destroy(base.gameObject);
		}
	}
}
