// Stands in for the UI widget plug-in's UITexture: a widget showing a whole texture (nothing is drawn).
using UnityEngine;

public class UITexture : UIWidget
{
	/// <summary>Takes the texture's size in pixels.</summary>
	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null && tex.width > 0 && tex.height > 0)
		{
			width = tex.width;
			height = tex.height;
		}
		base.MakePixelPerfect();
	}
}
