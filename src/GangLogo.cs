/*
 * Draws a gang emblem from banner, background, edge and symbol sprites and a name label. Awake
 * sizes the edge and symbol to match the background. For the player's own gang it fills from
 * GangProfile and refreshes whenever the tribe loads. For another gang, SetID stores an ID and
 * UpdateIcon requests that gang's profile from the server. UpdateSprite parses the reply into two
 * colors, an emblem number and a name. SetLogo then applies them.
 */
using UnityEngine;



public class GangLogo : MonoBehaviour
{
	/// <summary>
	/// When set, UpdateIcon and SetID also show or hide the logo depending on whether gang data
	/// exists.
	/// </summary>
	public bool autoDisplay;
	/// <summary>
	/// Forces the own-gang path regardless of gangID.
	/// </summary>
	public bool isOwnGang;
	public UISprite iconBackground;
	public UISprite iconEdge;
	public UISprite iconSymbol;
	public UISprite bannerLeft;
	public UISprite bannerRight;
	public UISprite bannerCenter;
	public UILabel nameLabel;
	
	/// <summary>
	/// Gang의 ID로 다는 경우, 해당 Gang의 정보가 업데이트 되어야 한다.
	/// </summary>
	string gangID = string.Empty;
	
	private Vector3 GetIconSymbolShift()
	{
		if (iconBackground)
		{
			return new Vector3(0.0f, (float)(iconBackground.height / 218 * 10) , 0.0f);
		}

		return Vector3.zero;
	}
	
	private int GetIconSymbolWidth()
	{
		if (iconBackground)
		{
			// Scales with the background: a height of 360 gives 360 * 120 / 180 = 240.
			return iconBackground.height * 120 / 180;
		}
		
		return 0;
	}
	
	private int GetIconSymbolHeight()
	{
		if (iconBackground)
		{
			// Scales with the background: a height of 218 gives 130.
			return iconBackground.height * 130 / 218;
		}
		return 0;
	}
	
	private bool GetIsOwnGang()
	{
		if (isOwnGang == true)
		{
			return true;
		}

		// A non-flagged logo counts as own only when the current tribe ID is non-empty and equals
		// gangID.
		return GameManager.Instance && !string.IsNullOrEmpty(GameManager.Instance.GetTribeId()) && GameManager.Instance.GetTribeId() == gangID;
	}
	
	void Awake()
	{
		ResetSprite();

		if (GetIsOwnGang() == true)
		{
			UpdateIcon();

			// Only own-gang logos subscribe. OnDestroy unsubscribes unconditionally, and removing
			// a handler that was never added has no effect.
			GameManager.onMyTribeLoaded += UpdateIcon;
		}
	}
	
	private void ResetSprite()
	{
		if (iconBackground)
		{
			UISpriteData tempData = iconBackground.GetAtlasSprite();

			// Keeps the atlas aspect at the current height. For example, a 200x100 atlas sprite
			// shown at height 50 gives ratio 0.5 and width 100. The zero check avoids dividing by
			// zero.
			if (tempData.height != 0)
			{
				float ratio = (float)iconBackground.height / (float)tempData.height;
				
				iconBackground.width = (int)(tempData.width * ratio);
			}

			if (iconEdge)
			{
				// The edge and symbol take the background's position and rotation so the three
				// layers line up.
				iconEdge.transform.position = iconBackground.transform.position;
				iconEdge.transform.eulerAngles = iconBackground.transform.eulerAngles;
				
				iconEdge.width = iconBackground.width;
				iconEdge.height = iconBackground.height;
			}

			if (iconSymbol)
			{
				iconSymbol.transform.position = iconBackground.transform.position;
				iconSymbol.transform.eulerAngles = iconBackground.transform.eulerAngles;
				
				// The symbol gets its own smaller size from the background height, unlike the
				// edge, which copies it exactly.
				iconSymbol.width = GetIconSymbolWidth();
				iconSymbol.height = GetIconSymbolHeight();
			}
		}
	}

	void OnDestroy()
	{
		GameManager.onMyTribeLoaded -= UpdateIcon;
	}
	
	/// <summary>
	/// Passing false hides every part but leaves the root object active. Passing true also
	/// activates the root.
	/// </summary>
	public void SetActive(bool isActive)
	{
		if (isActive == true)
		{
			NGUITools.SetActive(gameObject, true);
		}

		if (bannerLeft)
		{
			NGUITools.SetActive(bannerLeft.gameObject, isActive);
		}
		
		if (bannerRight)
		{
			NGUITools.SetActive(bannerRight.gameObject, isActive);
		}
		
		if (bannerCenter)
		{
			NGUITools.SetActive(bannerCenter.gameObject, isActive);
		}

		if (nameLabel)
		{
			NGUITools.SetActive(nameLabel.gameObject, isActive);
		}

		if (iconBackground)
		{
			NGUITools.SetActive(iconBackground.gameObject, isActive);
		}
		
		if (iconEdge)
		{
			NGUITools.SetActive(iconEdge.gameObject, isActive);
		}
		
		if (iconSymbol)
		{
			NGUITools.SetActive(iconSymbol.gameObject, isActive);
		}
		
	}

	public void UpdateIcon()
	{
		// 자신의 gang data를 가져오는 경우
		if (GetIsOwnGang() == true)
		{
			// 특정 gang의 logo를 보여주는 경우
			if (GameManager.Instance && !string.IsNullOrEmpty(GameManager.Instance.GetTribeId()) )
			{
				if (autoDisplay) SetActive(true);
				
				SetLogo(GangProfile.PrimaryColor, GangProfile.SecondaryColor, GangProfile.Emblem, GangProfile.GangName);														
			}
			else
			{
				if (autoDisplay) SetActive(false);
				
				// An own-gang logo with no tribe yet shows silver on silver, emblem 1 and the
				// "YOU!" label.
				SetLogo(BaseTribePanel.EmblemColor.Silver, BaseTribePanel.EmblemColor.Silver, 1, Language.Get("YOU!"));		
			}
		}
		// 다른 사람의 gang data를 가져오는 경우
		else
		{
			// server로부터 gang의 정보를 가져옴
			if (NetworkManager.Instance && !string.IsNullOrEmpty(gangID) )
			{
				// The request is asynchronous, and UpdateSprite handles the reply.
				NetworkManager.Instance.Send_Request(new gang_profile_first(gangID, false, UpdateSprite));
			}
			else
			{
				if (nameLabel)
				{
					nameLabel.text = Language.Get("YOU!");
				}
			}
		}
	}

	private void UpdateSprite(string returnData)
	{
		// The logo may be destroyed before the server answers.
		if(this == null)
		{
			return;
		}
		
		JSONObject packetResult = new JSONObject(returnData, -2, false, false);

		// These defaults stay in place for any field missing from the reply: silver, emblem 1 and
		// an empty name.
		BaseTribePanel.EmblemColor tempColor1 = BaseTribePanel.EmblemColor.Silver;
		BaseTribePanel.EmblemColor tempColor2 = BaseTribePanel.EmblemColor.Silver;
		int tempInt = 1;
		string tempString = string.Empty;
		
		if (packetResult.HasField(NetworkLabel.LabelGangPColor))
		{
			ToolKit.TryParseEnum<BaseTribePanel.EmblemColor>(ref tempColor1, packetResult[NetworkLabel.LabelGangPColor].str);
		}
		if (packetResult.HasField(NetworkLabel.LabelGangSColor))
		{
			ToolKit.TryParseEnum<BaseTribePanel.EmblemColor>(ref tempColor2, packetResult[NetworkLabel.LabelGangSColor].str);
		}
		if (packetResult.HasField(NetworkLabel.LabelGangEmblem))
		{
			// The emblem arrives as a number and is truncated to int. The name arrives
			// base64-encoded.
			tempInt = (int)packetResult[NetworkLabel.LabelGangEmblem].n;
		}
		if (packetResult.HasField(NetworkLabel.LabelGangName))
		{
			tempString = NetworkManager.Base64Decode(packetResult[NetworkLabel.LabelGangName].str);
		}
		
		SetLogo(tempColor1, tempColor2, tempInt, tempString);
	}

	public void SetLogo(BaseTribePanel.EmblemColor pColor, BaseTribePanel.EmblemColor sColor, int emblem, string name)
	{
		Color tempPrimaryColor = BaseTribePanel.EnumToColor(pColor);
		Color tempSecondaryColor = BaseTribePanel.EnumToColor(sColor);
		// The sprite name is the prefix with the emblem number appended, so emblem 3 gives the
		// prefix followed by "3".
		string emblemName = GangProfile.EmblemPrefix + emblem;

		if (bannerLeft)
		{
			// The primary color goes to the banners and background, and the secondary color to the
			// edge and symbol.
			bannerLeft.color = tempPrimaryColor;
		}
		
		if (bannerRight)
		{
			bannerRight.color = tempPrimaryColor;
		}
		
		if (bannerCenter)
		{
			bannerCenter.color = tempPrimaryColor;
		}

		if (iconBackground)
		{
			iconBackground.color = tempPrimaryColor;
		}
		
		if (iconEdge)
		{
			iconEdge.color = tempSecondaryColor;
		}
		
		if (iconSymbol)
		{
			iconSymbol.color = tempSecondaryColor;
			iconSymbol.spriteName = emblemName;
		}
		
		if (nameLabel)
		{
			nameLabel.text = name;
		}
	}

	/// <summary>
	/// 다른 사람의 Gang logo를 보는 경우 Gang의 ID가 있어야 한다
	/// </summary>
	public void SetID(string _gangID, bool update = false)
	{
		gangID = _gangID;

		// A refresh runs only when requested and the ID is non-empty.
		if(update == true && !string.IsNullOrEmpty(gangID))
		{
			UpdateIcon();
		}

		// With autoDisplay, an empty ID hides the logo and a non-empty one shows it.
		if (autoDisplay) SetActive(!string.IsNullOrEmpty(gangID));
	}
}
