/*
 * On click, destroys each GameObject listed in toDestroy.
 */
using UnityEngine;

public class DestroyOnClick : MonoBehaviour
{
	public UnityEngine.GameObject[] toDestroy;

	private void OnClick()
	{
		for (int i = 0; i < toDestroy.Length; i++)
		{
			Object.Destroy(toDestroy[i]);
		}
	}
}
