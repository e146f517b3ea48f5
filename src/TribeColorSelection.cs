/*
 * Handles a tap on one emblem option while a clan is being created, passing its symbol index or
 * colour to the CreateGang panel depending on type. SetSprite makes the button show its option:
 * the symbol sprite for that index, or a blank sliced tile tinted with the colour.
 */
using UnityEngine;

public class TribeColorSelection : MonoBehaviour 
{
	public enum  Type
	{
		PrimaryColor,
		SecondaryColor,
		Symbol
	}
	
	public 	Type 				type;
	public	CreateGang		 	parentPanel;
	public  BaseTribePanel.EmblemColor  color 	= BaseTribePanel.EmblemColor.Blue;
	public int 					emblem;

	private void OnClick()
	{
		if(parentPanel == null)
			return;

		if(type == Type.Symbol)
		{
			parentPanel.SetSymbolIndex(emblem);
		}
		else if(type == Type.PrimaryColor)
		{
			parentPanel.SetPrimaryColor(color);
		}
		else if(type == Type.SecondaryColor)
		{
			parentPanel.SetSecondaryColor(color);
		}
	}

	public void SetSprite()
	{
		UISprite sprite = this.GetComponent<UISprite>();

		if(!sprite)
			return;

		if(type == Type.Symbol)
		{
			sprite.spriteName = "GangCreate_" + emblem;
			sprite.type = UISprite.Type.Simple;
			sprite.color = Color.white;
		}
		else
		{
			sprite.spriteName = "tab_recolorblank";
			sprite.type = UISprite.Type.Sliced;
			sprite.color = BaseTribePanel.EnumToColor(color);
		}
	}
}
