/*
 * Shows this object only when the player has no stored email.
 */
using UnityEngine;

public class DisplaySocialInfoOnMap : MonoBehaviour
{
	private void Start()
	{
		NGUITools.SetActive(base.gameObject, string.IsNullOrEmpty(GameManager.Instance.playerData.Email));
	}
}
