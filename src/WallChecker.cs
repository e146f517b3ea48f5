/*
 * Gives a placed object a floating cost label. Start creates the GUI_building_cost prefab under
 * the UI anchor, and SetCost and SetDefensivePointCost pass values to its WallCost. LateUpdate
 * keeps the label above the object on screen, and OnDestroy removes it.
 */
using UnityEngine;

public class WallChecker : MonoBehaviour
{
	private GameObject wallCheckerGameObject;
	private WallCost wallCostScript;
	private Transform uiTransform;
	private Transform currentTransform;
	// Use this for initialization
	void Start()
	{
		currentTransform = transform;

		if (wallCheckerGameObject == null)
		{
			wallCheckerGameObject = (GameObject)GameObject.Instantiate(Resources.Load("GUI/GUI_building_cost"));
			if (wallCheckerGameObject != null)
			{
				uiTransform = wallCheckerGameObject.transform;
				if (GUIManager.Instance.uiAnchor)
				{
					uiTransform.parent = GUIManager.Instance.uiAnchor.transform;
					uiTransform.localPosition = Vector3.zero;
					uiTransform.localScale = Vector3.one;
				}
				wallCostScript = wallCheckerGameObject.GetComponent<WallCost>();
			}
		}
	}

    /// <summary>
    /// Calls made before Start has run find no WallCost and are dropped silently.
    /// </summary>
    public void SetCost(int cost)
    {
        if (wallCostScript != null)
        {
			wallCostScript.UpdateGoldCost( cost );
        }
    }

	public void SetDefensivePointCost(int cost)
	{
		if (wallCostScript != null)
		{
			wallCostScript.UpdateDefensiveCost( cost );
		}
	}
	
	void OnDestroy()
	{
		if (wallCheckerGameObject != null)
		{
			Destroy(wallCheckerGameObject);
		}
	}
	
    // Update is called once per frame
	void LateUpdate()
	{
		// LateUpdate runs after objects have moved in this frame, so the label tracks the final
		// position 1.5 units above the object.
		if (wallCheckerGameObject != null)
		{
			Vector3 screenpos = ToolKit.GetPositionOnScreen(currentTransform.position + (Vector3.up * 1.5f));
			uiTransform.localPosition = new Vector3(screenpos.x, screenpos.y, 0);
		}
	}
}
