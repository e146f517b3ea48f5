/*
 * Base for behaviours that act on a target through an overridable Do and hold a parent object.
 */
using UnityEngine;

public class ObjectEventBase : MonoBehaviour
{
	public GameObject Parent;
	public bool BoundToParent;

	public ObjectEventBase(GameObject parent, bool boundedToParent = true)
	{
		Parent = parent; BoundToParent = boundedToParent;
	}

	public virtual void Do(Object target)
	{
	}
}
