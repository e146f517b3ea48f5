/*
 * Shows a floating "+amount" popup with an icon and an optional title, then destroys itself after
 * DisplayTime seconds. SetCollectedIcon has to run before SetStartPosition and before the popup
 * can animate, because both that method and Update do nothing until currentSprite is chosen. Once
 * it is chosen, Update fades everything in over FadeTime, holds it fully visible and fades it out
 * during the last FadeTime seconds. All the while it drifts the label, icon and title upward
 * together, keeping the icon and title at fixed offsets from the label.
 */
using UnityEngine;

public class CollectMessage : MonoBehaviour
{
	#region General UI -start-
	public UILabel			textLabel;
	public UILabel			titleLabel;
	
	public UISprite 		spriteNormal;
	public UISprite 		spriteSpecial;

	public float			DisplayTime = 4.0f;
	public float			FadeTime = 0.15f;
	#endregion

	#region Private

	float					elapsedTime;

	UISprite				currentSprite;

	/// <summary>
	/// Offsets are relative to the text label's local position; SetStartPosition and Update both
	/// place the icon and the title by adding these to the label position.
	/// </summary>
	Vector3					arrowOffset = new Vector3(-10, 0, 0);
	Vector3					titleOffset = new Vector3(-50, 60, 0);
	
	#endregion

	#region Resource Atlases
	
	/// <summary>
	/// Static, so the pickups atlas is loaded from Resources at most once successfully and then
	/// shared by every popup.
	/// </summary>
	static UIAtlas			atlasResourcePickups;
	#endregion
	
	void Awake()
	{
		if(titleLabel != null)
			titleLabel.alpha = 0;
		if(textLabel != null)
			textLabel.alpha = 0;
		spriteNormal.alpha = 0;
		spriteSpecial.alpha = 0;
		
		elapsedTime = 0;
		
		// The lifetime is fixed here from DisplayTime as it is at Awake, so changing DisplayTime
		// later shifts the fade-out timing but not when the object is destroyed.
		Object.Destroy(gameObject, DisplayTime);
	}

	public void SetTitle(string title)
	{
		if(titleLabel != null)
		{
			titleLabel.text = title;
		}
	}

	public void SetCollectedAmount(int amount)
	{
		if(textLabel != null)
		{
			textLabel.text = "+" + amount.ToString();
		}
	}

	public void SetCollectedIcon(string pickupType, bool isNormalSprite = true)
	{
		if(isNormalSprite)
		{
			currentSprite = spriteNormal;
			NGUITools.SetActive(spriteNormal.gameObject, true);
			NGUITools.SetActive(spriteSpecial.gameObject, false);
		}
		else
		{
			currentSprite = spriteSpecial;
			NGUITools.SetActive(spriteSpecial.gameObject, true);
			NGUITools.SetActive(spriteNormal.gameObject, false);
		}

		if(currentSprite != null)
		{
			// Only pickup names containing "PIG" switch the sprite to the pickups atlas; any other
			// name is looked up in whatever atlas the sprite already uses.
			if(pickupType.Contains("PIG"))
			{
				GameObject go = null;
				
				if(atlasResourcePickups == null)
				{
					go = Resources.Load("Materials/AtlasPickups") as GameObject;
					if(go != null)
					{
						atlasResourcePickups = go.GetComponent<UIAtlas>();
					}
				}
				
				if(atlasResourcePickups != null)
				{
					currentSprite.atlas = atlasResourcePickups;
				}
			}

			currentSprite.spriteName = pickupType;
		}
	}

	public void SetStartPosition(Vector2 startPos)
	{
		if(textLabel != null && currentSprite != null)
		{
			Vector3 fromPos = textLabel.gameObject.transform.localPosition;
			fromPos.x = startPos.x;
			fromPos.y = startPos.y;

			if(titleLabel)
				titleLabel.gameObject.transform.localPosition = fromPos + titleOffset;

			textLabel.gameObject.transform.localPosition = fromPos;
			currentSprite.gameObject.transform.localPosition = fromPos + arrowOffset;
		}
	}

	void Update()
	{
		elapsedTime += Time.deltaTime;
		
		if(textLabel != null && currentSprite != null)
		{
			// With DisplayTime 4 and FadeTime 0.15, alpha is 0.5 at 0.075 s, 1 from 0.15 s to 3.85
			// s, and (4 - 3.925) / 0.15 = 0.5 at 3.925 s.
			if(elapsedTime < FadeTime)
			{
				float alpha = elapsedTime/FadeTime;
				
				if(alpha <= 1)
				{
					// A title with empty text stays at the alpha 0 set in Awake, so popups without
					// a title never show one.
					if(titleLabel
					   && titleLabel.text != string.Empty)
						titleLabel.alpha = alpha;
					textLabel.alpha = alpha;
					currentSprite.alpha = alpha;
				}
			}
			else if(elapsedTime >= FadeTime && elapsedTime <= (DisplayTime - FadeTime))
			{
				// Alpha is only rewritten while it is not already 1, so the steady hold phase does
				// no per-frame writes.
				if(textLabel.alpha != 1 || currentSprite.alpha != 1)
				{
					if(titleLabel
					   && titleLabel.text != string.Empty)
						titleLabel.alpha = 1;
					textLabel.alpha = 1;
					currentSprite.alpha = 1;
				}
			}
			else if(elapsedTime > (DisplayTime - FadeTime))
			{
				float alpha = (DisplayTime - elapsedTime)/FadeTime;
				
				if(alpha <= 1)
				{
					if(titleLabel
					   && titleLabel.text != string.Empty)
						titleLabel.alpha = alpha;
					textLabel.alpha = alpha;
					currentSprite.alpha = alpha;
				}
			}
			
			Vector3 pos = textLabel.gameObject.transform.localPosition;
			// The group moves up 50 local units per second, whatever the frame rate.
			pos.y = pos.y + 50 * Time.deltaTime;

			if(titleLabel)
				titleLabel.gameObject.transform.localPosition = pos + titleOffset;
			
			textLabel.gameObject.transform.localPosition = pos;
			currentSprite.gameObject.transform.localPosition = pos + arrowOffset;
		}
	}
}
