/*
 * On Awake, marks its GameObject to survive scene loads and logs that.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		Debug.Log(base.name + " set to dontdestroyonload");
	}
}
