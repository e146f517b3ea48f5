using UnityEngine;

public class DisableIfNotDevelopment : MonoBehaviour
{
	public bool ForceOn;

	private void Awake()
	{
		// Only development and staging builds are affected, and the object's state then follows
		// ForceOn.
		if (NetworkManager.IS_DEVELOPMENT_BUILD || NetworkManager.IS_STAGING)
		{
			base.gameObject.SetActive(ForceOn);
		}
	}
}
