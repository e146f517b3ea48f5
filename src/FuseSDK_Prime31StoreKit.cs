/*
 * Unity component whose only member is a public logging flag.
 */
using UnityEngine;


public class FuseSDK_Prime31StoreKit : MonoBehaviour
{
	public bool logging;
}
