/*
 * Turns a click into a page change, forward or back, depending on dir's sign.
 */
using UnityEngine;

public class ChangeHalpPage : MonoBehaviour
{
	public HalpScreen helpScreen;
	public int dir = +1;

	void OnClick()
	{	
		if(helpScreen != null)
		{
			if(dir >= 0){
				helpScreen.NextPage();
			}else{
				helpScreen.PrevPage();
			}
		}
	}
}
