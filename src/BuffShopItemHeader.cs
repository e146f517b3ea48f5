/*
 * Sets one shop header's label to the GUI text BuffManager gives for a category, if both exist.
 */
using UnityEngine;


public class BuffShopItemHeader : MonoBehaviour 
{
	public UILabel _header;
	
	#region DEPENDENCE_FUNCTIONS
	internal void SetCategory(BuffCategory categoryIn)
	{
		if(_header && BuffManager.Instance)
		{
			_header.text = BuffManager.Instance.GetCategoryGuiText(categoryIn);
		}
	}
	#endregion
}
