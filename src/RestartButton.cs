/*
 * Restarts the game through GameManager when this button is clicked.
 */
using UnityEngine;

public class RestartButton : MonoBehaviour
{

	void OnClick()
	{
		GameManager.Instance.Restart();
	}
}
