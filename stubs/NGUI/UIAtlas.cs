// Stands in for the UI widget plug-in's UIAtlas: a named set of sprites, or a reference atlas that hands every lookup to its replacement.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	UIAtlas mReplacement;

	/// <summary>
	/// When set, this atlas is a reference: sprites are looked up in the replacement instead, and
	/// every sprite that uses this atlas is marked for redraw.
	/// </summary>
	public UIAtlas replacement
	{
		get { return mReplacement; }
		set
		{
			UIAtlas rep = value;
			if (rep == this) rep = null;
			// No chain of replacements may lead back to this atlas.
			for (UIAtlas a = rep; a != null; a = a.mReplacement)
			{
				if (a == this)
				{
					rep = null;
					break;
				}
			}
			if (mReplacement == rep) return;
			mReplacement = rep;
			UISprite[] sprites = FindObjectsOfType<UISprite>();
			if (sprites == null) return;
			for (int i = 0; i < sprites.Length; ++i)
				if (sprites[i] != null && sprites[i].atlas == this) sprites[i].MarkAsChanged();
		}
	}

	/// <summary>The sprite of that name, through the replacement if there is one; null if there is none.</summary>
	internal UISpriteData GetSprite(string name)
	{
		if (mReplacement != null) return mReplacement.GetSprite(name);
		if (string.IsNullOrEmpty(name) || spriteList == null) return null;
		for (int i = 0; i < spriteList.Count; ++i)
		{
			UISpriteData s = spriteList[i];
			if (s != null && s.name == name) return s;
		}
		return null;
	}
}
