using UnityEngine;

/// <summary>
/// One row of the building info panel's notice list: shows an UpgradeNoticeItem's text in its
/// colour and its icon, and hides the icon when the item has none.
/// </summary>
public class UnlockItem : MonoBehaviour
{
	public UILabel label;
	public UISprite image;

	public void Init(UpgradeNoticeItem item)
	{
		if (item == null)
		{
			return;
		}
		if (label != null)
		{
			label.text = item.text;
			label.color = item.textColor;
		}
		if (image != null)
		{
			bool hasImage = !string.IsNullOrEmpty(item.imageSprite);
			if (hasImage)
			{
				if (item.imageAtlas != null)
				{
					image.atlas = item.imageAtlas;
				}
				image.spriteName = item.imageSprite;
			}
			NGUITools.SetActive(image.gameObject, hasImage);
		}
	}
}
