/*
 * Closes its screen when clicked by destroying the grandparent object.
 */
using UnityEngine;

public class NoPlayerAvailableButton : MonoBehaviour {

	private void OnClick()
	{
		DestroyImmediate( transform.parent.parent.gameObject );
	}
}
