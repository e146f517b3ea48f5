/*
 * Unity component whose only member is a public logging flag.
 */
using UnityEngine;

public class FuseSDK_Unibill_Android : MonoBehaviour
{
	public bool logging;
}
