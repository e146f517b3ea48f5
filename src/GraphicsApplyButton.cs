/*
 * Greys a button sprite until enabled. SetEnabled changes the colour only when its red channel
 * differs from that of white or grey.
 */
using UnityEngine;

public class GraphicsApplyButton : MonoBehaviour
{
	public UISprite button;

	// Use this for initialization
	void Start ()
	{
		if(button)
			button.color = Color.grey;
	}

	public void SetEnabled(bool enabled)
	{
		if(!button)
			return;

		if(enabled)
		{
			Color color = button.color;
			if(color.r != 1f)
				button.color = Color.white;
		}					
		else if(button.color.r != 0.5f)
		{
			button.color = Color.grey;
		}
	}
}
