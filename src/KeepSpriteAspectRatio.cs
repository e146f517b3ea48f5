using UnityEngine;

/// <summary>
/// Sits on an icon's UISprite. Init resizes the sprite to the largest size that fits the box it
/// had when first initialised while keeping the aspect ratio of the sprite now named, so icons of
/// any shape fill their slot without being stretched.
/// </summary>
public class KeepSpriteAspectRatio : MonoBehaviour
{
	private UISprite sprite;
	private bool boxKnown = false;
	private int boxWidth;
	private int boxHeight;

	public void Init()
	{
		if (sprite == null)
		{
			sprite = GetComponent<UISprite>();
			if (sprite == null)
				return;
		}

		if (!boxKnown)
		{
			boxWidth = sprite.width;
			boxHeight = sprite.height;
			boxKnown = true;
		}

		UISpriteData data = sprite.GetAtlasSprite();
		if (data == null || data.width <= 0 || data.height <= 0 || boxWidth <= 0 || boxHeight <= 0)
			return;

		float ratio = (float)data.width / (float)data.height;
		if (ratio > (float)boxWidth / (float)boxHeight)
		{
			// Wider than the box: full width, height follows.
			sprite.width = boxWidth;
			sprite.height = Mathf.RoundToInt(boxWidth / ratio);
		}
		else
		{
			sprite.height = boxHeight;
			sprite.width = Mathf.RoundToInt(boxHeight * ratio);
		}
	}
}
