using UnityEngine;

public class DisableIfNotDevelopment : MonoBehaviour
{
	public bool ForceOn;

	private void Awake()
	{
		// Only builds that are neither development nor staging are affected, and the object's state then follows
		// ForceOn.
		if (!NetworkManager.IS_DEVELOPMENT_BUILD && !NetworkManager.IS_STAGING)
		{
			base.gameObject.SetActive(ForceOn);
		}
	}
}
