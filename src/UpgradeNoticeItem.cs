/*
 * Plain data for one notice row: its text, an optional icon and a level-up flag.
 */
using UnityEngine;
public class UpgradeNoticeItem
{
	public bool isLevelUp;
	public string text;
	public string imageSprite;
	public UIAtlas imageAtlas = null;
	public Color textColor = Color.white;
}
