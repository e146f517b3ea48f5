/*
 * Destroys its own GameObject on Awake when shader quality is at its lowest.
 */
using UnityEngine;

public class DeleteIfLowShaderQuality : MonoBehaviour
{
	private void Awake()
	{
		if (QualitySetter.Instance.GetShaderQuality() == QualitySetter.ShaderLODLowest)
		{
			Object.Destroy(base.gameObject);
		}
	}
}
