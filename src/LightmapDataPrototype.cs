/*
 * Marks an object as a lightmap source (isProto) or copy target.
 */
using UnityEngine;

public class LightmapDataPrototype : MonoBehaviour
{
	public bool isProto = false;
}
