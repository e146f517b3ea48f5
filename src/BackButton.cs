/*
 * On click, reactivates ParentMenu and sends it a Refresh message.
 */
using UnityEngine;

public class BackButton : MonoBehaviour
{
	public GameObject ParentMenu;
	
	void OnClick()
	{		
		NGUITools.SetActive( ParentMenu, true );
		ParentMenu.SendMessage("Refresh");
	}
}
