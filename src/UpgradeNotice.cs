/*
 * Fills a notice panel with one row per UpgradeNoticeItem, each built from a prefab and laid out
 * by a UIGrid child found in Awake. Init must run after Awake, since it parents the rows under
 * that grid.
 */
using System.Collections.Generic;
using UnityEngine;
public class UpgradeNotice : MonoBehaviour
{
	private UIGrid grid;
	private void Awake()
	{
		Transform gridTransform = base.transform.FindChild(StringTable.LookupString(-1075326958));
		this.grid = ((!(gridTransform != null)) ? null : gridTransform.GetComponent<UIGrid>());
	}

	private void OnDestroy()
	{
		// Unloads assets that are no longer referenced, such as the row prefab loaded in Init.
		Resources.UnloadUnusedAssets();
	}

	public void Init(List<UpgradeNoticeItem> items)
	{
		foreach (var item in items)
		{
			GameObject itemObject = (GameObject)Instantiate(Resources.Load(StringTable.LookupString(-1075326856)));
			// Rows whose prefab fails to load are skipped.
			if(!itemObject)
				continue;
			itemObject.transform.parent = this.grid.transform;
			// Local position and scale are reset so that the grid alone places each row.
			itemObject.transform.localPosition = Vector3.zero;
			itemObject.transform.localScale = Vector3.one;
			UISprite sprite = itemObject.GetComponent<UISprite>();
			if(sprite)
			{
				// The icon is kept if either an atlas or a sprite name is given; otherwise the
				// sprite is hidden.
				if(item.imageAtlas != null || !string.IsNullOrEmpty(item.imageSprite))
				{
					sprite.spriteName = item.imageSprite;
					sprite.atlas = item.imageAtlas;
				}
				else
					sprite.enabled = false;
			}
			Transform childTransform = itemObject.transform.FindChild(StringTable.LookupString(-1075326892));
			UILabel levelUpLabel = ((!(childTransform != null)) ? null : childTransform.GetComponent<UILabel>());
			childTransform = itemObject.transform.FindChild(StringTable.LookupString(-1075466080));
			UILabel textLabel = ((!(childTransform != null)) ? null : childTransform.GetComponent<UILabel>());
			// Both labels receive the same text, and isLevelUp decides which one is active.
			if(textLabel != null && textLabel.gameObject != null)
			{
				NGUITools.SetActive(textLabel.gameObject,!item.isLevelUp);
				textLabel.text = item.text;
			}
			if(levelUpLabel != null && levelUpLabel.gameObject != null)
			{
				NGUITools.SetActive(levelUpLabel.gameObject,item.isLevelUp);
				levelUpLabel.text = item.text;
			}
		}
		// Reposition runs once, after all rows have been added.
		if(this.grid != null)
			this.grid.Reposition();
	}
}
