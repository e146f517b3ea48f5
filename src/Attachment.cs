using UnityEngine;

/// <summary>
/// A part of a unit (a weapon or a piece of gear) that moves under the transform named
/// targetName in its unit's hierarchy. With no name it stays where it is. Until the target is
/// found, each frame tries again.
/// </summary>
public class Attachment : MonoBehaviour
{
	public string targetName;

	private bool attached;

	void Start()
	{
		Attach();
	}

	void Update()
	{
		if (!attached)
		{
			Attach();
		}
	}

	public void Attach()
	{
		if (attached)
		{
			return;
		}
		if (string.IsNullOrEmpty(targetName))
		{
			attached = true;
			return;
		}
		Transform target = FindChild(transform.root, targetName);
		if (target == null || target == transform)
		{
			return;
		}
		transform.parent = target;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		attached = true;
	}

	public bool IsAttached()
	{
		return attached;
	}

	private static Transform FindChild(Transform parent, string childName)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == childName)
			{
				return child;
			}
			Transform found = FindChild(child, childName);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
