using UnityEngine;

/// <summary> 
/// Instantiates a editor helper component that is actually required for blocking grids. This help component attaches appropriate collisions and gird blockers to sub objects.
/// A editor helper seems to be required for calling methods in editor mode.
/// </summary>
[ExecuteInEditMode]
public class GridBlockerEditorHelper: MonoBehaviour
{
	int             previousCount;
	public bool     ForceUpdate;
	
	private void Start()
	{
		AddRequiredComponents();
	}
    
    private void AddRequiredComponents()
    {
        // Runs only when the child count changes or ForceUpdate is ticked, as OnDrawGizmos calls
        // it repeatedly.
        if (previousCount != transform.childCount || ForceUpdate)
		{
			foreach (Transform child in transform) 
			{
				GameObject o = child.gameObject;

                // add required components
                if (o.GetComponent(typeof(MeshRenderer)) != null)
                {
                    if (o.GetComponent(typeof(BoxCollider)) == null)
                        o.AddComponent(typeof(BoxCollider));
    
                    if (o.GetComponent(typeof(GridBlocker)) == null)
                        o.AddComponent(typeof(GridBlocker));
                }
			}
			ForceUpdate = false;
		}
		previousCount = transform.childCount;
    }

	private void OnDrawGizmos()
	{
		// Gizmo callbacks run in edit mode, which lets components be added without entering play.
		if (Application.isPlaying == false)
		{
			AddRequiredComponents();
		}
	}
}
