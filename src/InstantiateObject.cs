/*
 * On Awake, clones the assigned prefab as a sibling of this object and resets its local position,
 * rotation and scale to identity. It does nothing if no prefab is assigned.
 */
using System;
using UnityEngine;

public class InstantiateObject : MonoBehaviour
{
	public GameObject m_Object;
	private void Awake()
	{
		if (!this.m_Object)
		{
			return;
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(this.m_Object) as GameObject;
		gameObject.transform.parent = base.transform.parent;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
	}
}
