/*
 * Keeps a screen marker pinned above its owner building every frame and switches it between an
 * arrow and a plus, with exactly one of the two shown.
 */
using UnityEngine;

public class FreeUpgradeIndicator : MonoBehaviour
{
	public GameObject Arrow;
	public GameObject Plus;
	
	private Transform mt;
	
	private Building mOwnerBuilding;
	public Building OwnerBuilding
	{
		get
		{
			return mOwnerBuilding;
		}
		set
		{
			mOwnerBuilding = value;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		mt = transform;
	}
	
	public void ShowArrow()
	{
		NGUITools.SetActive(Arrow,true);
		NGUITools.SetActive(Plus,false);
	}
	
	public void ShowPlus()
	{
		NGUITools.SetActive(Arrow,false);
		NGUITools.SetActive(Plus,true);
	}
	
	void LateUpdate ()
	{
		if(OwnerBuilding != null)
		{
			// Lifts the anchor 3.5 world units above the building before projecting it, and keeps
			// only the screen x and y.
			Vector3 pos = ToolKit.GetPositionOnScreen(OwnerBuilding.cachedTransform.position + Vector3.up * 3.5f);
			mt.localPosition = new Vector3(pos.x,pos.y,0);
		}
	}
}
