/*
 * Drives the panel used to create a new group or edit the player's current one. InitTribeCreation
 * either resets the form for creation or requests the current group, whose reply
 * BackPressed(string) loads into the form before showing the panel. On first use it also fills
 * three grids with emblem and colour picker items. Picker items call SetSymbolIndex,
 * SetPrimaryColor or SetSecondaryColor, which store the choice and repaint the banner preview
 * through the parameterless ApplyChanges. The create button posts the form through
 * CreateTribePressed, and the apply button posts an edit through ApplyChanges(GameObject). Server
 * replies arrive in OnCreateGangResponse and OnChangeTribeResponse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateGang : BaseTribePanel
{
	public GameObject createTribeButton;

	public UISprite createTribeBGLeft;

	public UISprite createTribeBGRight;

	public UISprite createTribeBGCenter;

	public UISprite createTribeIcon;

	public UISprite createTribeEdge;

	public UISprite createTribeSymbol;

	public UILabel gangTypeText;

	public GameObject cancelButton;

	public GameObject applyButton;

	public GameObject nameBox;

	public GameObject gangTypeButton;

	public UIInput nameBoxInput;

	public UILabel bannerNameText;

	public UILabel descBoxText;

	public UILabel notorietyRequiredLabel;

	/// <summary>
	/// Holds -1 while no create request is pending; otherwise it holds the id returned by
	/// CallPhpMethodWithId until OnCreateGangResponse clears it. This stops double taps from
	/// sending twice.
	/// </summary>
	private int sendRequestId = -1;

	private string prevEncode = string.Empty;

	/// <summary>
	/// These defaults match the values Reset restores and the fallbacks BackPressed(string) uses
	/// when a field is missing.
	/// </summary>
	private EmblemColor Primary = EmblemColor.DarkBlue;

	private EmblemColor Secondary = EmblemColor.LightGreen;

	private int Emblem = 1;

	/// <summary>
	/// 0 means public and 1 means private, as shown by UpdateGangTypeText and toggled by
	/// GangTypePressed.
	/// </summary>
	private int gangType;

	/// <summary>
	/// Keeps the grid building and input hookup in InitTribeCreation to a single run per instance.
	/// </summary>
	private bool initComplete;

	public Transform symbolGrid;

	public Transform primaryGrid;

	public Transform secondaryGrid;

	public UIInput NameInput;

	public UIInput DescriptionInput;

	public UIInput NotorietyInput;

	public DisplayRudder _mainRudderScript;

	/// <summary>
	/// The same four handlers are removed in OnDestroy, so any button added here needs a matching
	/// removal there.
	/// </summary>
	private void Start()
	{
		if ((bool)createTribeButton)
		{
			UIEventListener.Get(createTribeButton).onClick += CreateTribePressed;
		}
		if ((bool)gangTypeButton)
		{
			UIEventListener.Get(gangTypeButton).onClick += GangTypePressed;
		}
		if ((bool)cancelButton)
		{
			UIEventListener.Get(cancelButton).onClick += BackPressed;
		}
		if ((bool)applyButton)
		{
			UIEventListener.Get(applyButton).onClick += ApplyChanges;
		}
		if ((bool)_mainRudderScript)
		{
			_mainRudderScript.Init(base.gameObject);
		}
	}

	private void OnDestroy()
	{
		if ((bool)createTribeButton)
		{
			UIEventListener.Get(createTribeButton).onClick -= CreateTribePressed;
		}
		if ((bool)gangTypeButton)
		{
			UIEventListener.Get(gangTypeButton).onClick -= GangTypePressed;
		}
		if ((bool)cancelButton)
		{
			UIEventListener.Get(cancelButton).onClick -= BackPressed;
		}
		if ((bool)applyButton)
		{
			UIEventListener.Get(applyButton).onClick -= ApplyChanges;
		}
	}

	private void Reset()
	{
		nameBoxInput.value = string.Empty;
		// The preview refresh comes after clearing the name so the banner shows no old text.
		UpdatePreview();
		Primary = EmblemColor.DarkBlue;
		Secondary = EmblemColor.LightGreen;
		Emblem = 1;
		DescriptionInput.value = string.Empty;
		NotorietyInput.value = "0";
		gangType = 0;
		UpdateGangTypeText();
		// Runs last so the banner preview shows the default colours and emblem.
		ApplyChanges();
	}

	public void InitTribeCreation(bool sendRequest = false)
	{
		// Edit mode hides the create button and the name box, because the name is not editable.
		// The panel is then shown by BackPressed(string) once the group data has arrived.
		if (sendRequest)
		{
			NGUITools.SetActive(createTribeButton, false);
			NGUITools.SetActive(applyButton, true);
			NGUITools.SetActive(cancelButton, true);
			NGUITools.SetActive(nameBox, false);
			NetworkManager.Instance.Send_Request(new GetTribeRequest(GameManager.Instance.GetTribeId(), false, BackPressed));
		}
		else
		{
			Reset();
			NGUITools.SetActive(createTribeButton, true);
			NGUITools.SetActive(applyButton, false);
			NGUITools.SetActive(cancelButton, true);
			NGUITools.SetActive(nameBox, true);
			NGUITools.SetActive(base.gameObject, true);
		}
		// Mode switching above runs on every call, while everything below runs only on the first
		// call.
		if (initComplete)
		{
			return;
		}
		initComplete = true;
		List<GameObject> list = new List<GameObject>();
		foreach (Transform item in symbolGrid)
		{
			list.Add(item.gameObject);
		}
		list.ForEach((GameObject gameObject) =>
		{
			UnityEngine.Object.Destroy(gameObject);
		});
		if ((bool)NameInput)
		{
			// Names are limited to 24 characters and descriptions to 84. Every change is passed
			// through CensureInput, and name changes are also copied into the banner.
			NameInput.characterLimit = 24;
			EventDelegate.Add(NameInput.onChange, NetworkManager.CensureInput);
			EventDelegate.Add(NameInput.onChange, UpdatePreview);
		}
		if ((bool)DescriptionInput)
		{
			DescriptionInput.characterLimit = 84;
			EventDelegate.Add(DescriptionInput.onChange, NetworkManager.CensureInput);
		}
		UpdateGangTypeText();
		UIGrid uIGrid = (!(symbolGrid != null)) ? null : symbolGrid.GetComponent<UIGrid>();
		UIScrollView uIScrollView = (!(symbolGrid != null)) ? null : symbolGrid.GetComponent<UIScrollView>();
		UnityEngine.Object original = Resources.Load("Tribe_ColorSelection");
		// If the grid, its scroll view or the prefab is missing, the grid is left empty.
		if ((bool)uIGrid && (bool)uIScrollView && (bool)original)
		{
			// Builds nine emblem items numbered 1 to 9, the same numbers that ApplyChanges turns
			// into sprite names "gangemblem1" to "gangemblem9".
			for (int i = 0; i < 9; i++)
			{
				GameObject gameObject2 = UnityEngine.Object.Instantiate(original) as GameObject;
				if (!gameObject2)
				{
					continue;
				}
				Transform transform = gameObject2.transform;
				// After parenting, the local position and scale are reset so the grid controls the
				// layout; Reposition then arranges the items and ResetPosition scrolls back to the
				// start.
				transform.parent = symbolGrid;
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one;
				TribeColorSelection component = gameObject2.GetComponent<TribeColorSelection>();
				if ((bool)component)
				{
					component.type = TribeColorSelection.Type.Symbol;
					component.emblem = i + 1;
					component.parentPanel = this;
					component.SetSprite();
				}
			}
			if (uIGrid != null)
			{
				uIGrid.Reposition();
			}
			uIScrollView.ResetPosition();
		}
		uIGrid = ((!(primaryGrid != null)) ? null : primaryGrid.GetComponent<UIGrid>());
		uIScrollView = ((!(primaryGrid != null)) ? null : primaryGrid.GetComponent<UIScrollView>());
		list = new List<GameObject>();
		foreach (Transform item2 in primaryGrid)
		{
			list.Add(item2.gameObject);
		}
		list.ForEach((GameObject gameObject) =>
		{
			UnityEngine.Object.Destroy(gameObject);
		});
		if ((bool)original && (bool)uIGrid && (bool)uIScrollView)
		{
			// One item is built per entry of PrimaryColors, and each one tells this panel its
			// colour through SetPrimaryColor.
			EmblemColor[] primaryColors = PrimaryColors;
			foreach (EmblemColor emblemColor in primaryColors)
			{
				GameObject gameObject3 = UnityEngine.Object.Instantiate(original) as GameObject;
				if (!gameObject3)
				{
					continue;
				}
				Transform transform2 = gameObject3.transform;
				transform2.parent = primaryGrid;
				transform2.localPosition = Vector3.zero;
				transform2.localScale = Vector3.one;
				TribeColorSelection component2 = gameObject3.GetComponent<TribeColorSelection>();
				if ((bool)component2)
				{
					component2.type = TribeColorSelection.Type.PrimaryColor;
					component2.color = emblemColor;
					component2.parentPanel = this;
					component2.SetSprite();
				}
			}
			if (uIGrid != null)
			{
				uIGrid.Reposition();
			}
			uIScrollView.ResetPosition();
		}
		uIGrid = ((!(secondaryGrid != null)) ? null : secondaryGrid.GetComponent<UIGrid>());
		uIScrollView = ((!(secondaryGrid != null)) ? null : secondaryGrid.GetComponent<UIScrollView>());
		list = new List<GameObject>();
		foreach (Transform item3 in secondaryGrid)
		{
			list.Add(item3.gameObject);
		}
		list.ForEach((GameObject gameObject) =>
		{
			UnityEngine.Object.Destroy(gameObject);
		});
		if ((bool)original && (bool)uIGrid && (bool)uIScrollView)
		{
			EmblemColor[] secondaryColors = SecondaryColors;
			foreach (EmblemColor emblemColor2 in secondaryColors)
			{
				GameObject gameObject4 = UnityEngine.Object.Instantiate(original) as GameObject;
				if (!gameObject4)
				{
					continue;
				}
				Transform transform3 = gameObject4.transform;
				transform3.parent = secondaryGrid;
				transform3.localPosition = Vector3.zero;
				transform3.localScale = Vector3.one;
				TribeColorSelection component3 = gameObject4.GetComponent<TribeColorSelection>();
				if ((bool)component3)
				{
					component3.type = TribeColorSelection.Type.SecondaryColor;
					component3.color = emblemColor2;
					component3.parentPanel = this;
					component3.SetSprite();
				}
			}
			if (uIGrid != null)
			{
				uIGrid.Reposition();
			}
			uIScrollView.ResetPosition();
		}
		// Repaints the preview with whatever Primary, Secondary and Emblem currently hold.
		ApplyChanges();
	}

	private void UpdatePreview()
	{
		bannerNameText.text = nameBoxInput.value;
	}

	private void CreateTribePressed(GameObject go)
	{
		if (sendRequestId != -1)
		{
			return;
		}
		// The name is sanitised before the empty and profanity checks, so a name that only held
		// stripped characters is rejected as invalid.
		string text = (!(nameBoxInput != null)) ? string.Empty : nameBoxInput.value;
		text = NetworkManager.ModifyString(text);
		if (string.IsNullOrEmpty(text))
		{
			string important = Language.Get("!!INVALID_NAME_ERROR_PARENT", StringTable.LookupString(-1075472879));
			GUIManager.Instance.ShowImportantMessage(ref important);
			Debug.LogWarning(StringTable.LookupString(-1075452684));
			return;
		}
		if (NetworkManager.Instance.Censur_HasBadWords(ref text))
		{
			string important2 = Language.Get("!!INVALID_NAME_ERROR", StringTable.LookupString(-1075472879));
			GUIManager.Instance.ShowImportantMessage(ref important2);
			Debug.LogWarning(StringTable.LookupString(-1075452623));
			return;
		}
		// The description is encoded before it is checked and is sent in encoded form;
		// BackPressed(string) decodes it when it is loaded back.
		string text2 = NetworkManager.Base64Encode(descBoxText.text);
		if (NetworkManager.Instance.Censur_HasBadWords(ref text2))
		{
			string important3 = Language.Get("DESCRIP_INVALID_CHAR", StringTable.LookupString(-1075472879));
			GUIManager.Instance.ShowImportantMessage(ref important3);
			Debug.LogWarning(StringTable.LookupString(-1075452603));
			return;
		}
		// The notoriety requirement is read from the label. Text that is not a number, or a
		// negative value, becomes 0: "-5" and "abc" both give 0, while "120" stays 120. The
		// clamped value is written back so the label shows what is sent.
		int result = 0;
		if (!int.TryParse(notorietyRequiredLabel.text, out result))
		{
			result = 0;
		}
		if (result < 0)
		{
			result = 0;
		}
		notorietyRequiredLabel.text = result.ToString();
		prevEncode = text;
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		jSONObject.AddField("gang_name", text);
		jSONObject.AddField("gang_desc", text2);
		// Colours are sent as enum names, which BackPressed(string) parses back
		// case-insensitively.
		jSONObject.AddField("gang_primary", Primary.ToString());
		jSONObject.AddField("gang_secondary", Secondary.ToString());
		jSONObject.AddField("emblem", Emblem);
		jSONObject.AddField("gang_type", gangType);
		jSONObject.AddField("min_notoriety", result);
		Hashtable hashtable = new Hashtable();
		hashtable.Add(StringTable.LookupString(-1075474902), GameManager.Instance.GetPlayerId());
		hashtable.Add("data", jSONObject.Print(prettyPrint: false));
		sendRequestId = NetworkManager.Instance.Send_Request(new PostRequest(StringTable.LookupString(-1075452535), hashtable, OnCreateGangResponse, false));
	}

	private void OnCreateGangResponse(string response)
	{
		// Unity's equality check is true here when the panel was destroyed while the request was
		// pending.
		if (this == null)
		{
			return;
		}
		// Cleared before parsing, so a failed creation still lets the player try again.
		sendRequestId = -1;
		JSONObject jSONObject = new JSONObject(response, -2, storeLimit: false, parseStrNum: false);
		if (jSONObject.HasField("error"))
		{
			string str = jSONObject["error"].str;
			Debug.LogWarning("!!VALIDATION - Error Found : " + str);
			// A server error is only logged, and the panel stays open.
			return;
		}
		if (jSONObject.HasField("tribe_name"))
		{
			string gName = jSONObject["tribe_name"].str;
			GameManager.Instance.SetMyTribeName(gName);
			OnDataReceived(gName, false);
			EventManager.Instance.AddEvent(PirateEventCreator.GangAction(PirateEventCreator.GangActionType.Create));
		}
		// Reached both when a group was created and when the reply has no tribe_name; only an
		// error reply skips it.
		if ((bool)SocialHubMenu.Instance)
		{
			SocialHubMenu.Instance.ShowProfile();
		}
	}

	/// <summary>
	/// Receives the GetTribeRequest reply sent in edit mode and fills the form from it. Missing
	/// fields fall back to the defaults, and an unknown colour name makes Enum.Parse throw, which
	/// leaves the rest of the form unfilled.
	/// </summary>
	/// <summary>
	/// Shows the gang's name on the banner; once the gang exists (editable false) its name box is
	/// closed.
	/// </summary>
	private void OnDataReceived(string gangName, bool editable)
	{
		if (bannerNameText)
		{
			bannerNameText.text = gangName;
		}
		if (nameBox)
		{
			NGUITools.SetActive(nameBox, editable);
		}
	}

	private void BackPressed(string test)
	{
		if (this == null)
		{
			return;
		}
		JSONObject response = new JSONObject(test, -2, storeLimit: false, parseStrNum: false);
		GetTribeData(response, StringTable.LookupString(-1075472192));
		string text = string.Empty;
		string text2 = "0";
		Primary = ((!response.HasField("gang_primary")) ? EmblemColor.DarkBlue : ((EmblemColor)(int)Enum.Parse(typeof(EmblemColor), response["gang_primary"].str, ignoreCase: true)));
		Secondary = ((!response.HasField("gang_secondary")) ? EmblemColor.LightGreen : ((EmblemColor)(int)Enum.Parse(typeof(EmblemColor), response["gang_secondary"].str, ignoreCase: true)));
		Emblem = ((!response.HasField("emblem")) ? 1 : ((int)response["emblem"].n));
		// Repaints the preview as soon as the colours and emblem are known, before the text fields
		// are set.
		ApplyChanges();
		if (response.HasField("gang_type"))
		{
			gangType = ((!response.HasField("gang_type")) ? 0 : ((int)response["gang_type"].n));
			UpdateGangTypeText();
		}
		if (response.HasField("min_notoriety"))
		{
			text2 = ((int)response["min_notoriety"].n).ToString();
			NotorietyInput.value = text2;
			notorietyRequiredLabel.text = text2;
		}
		if (response.HasField("gang_name"))
		{
			bannerNameText.text = GetTribeData(response, "gang_name");
		}
		if (response.HasField("gang_desc"))
		{
			// Decoding undoes the EncodeString used on send, and the result is censored again
			// before it is shown.
			text = NetworkManager.Base64Decode(GetTribeData(response, "gang_desc"));
			text = NetworkManager.CensureInput(text, "cantused");
			DescriptionInput.value = text;
			descBoxText.text = text;
		}
		if ((bool)_mainRudderScript)
		{
			_mainRudderScript.SetActive(false);
		}
		// The panel is shown only after the form holds the loaded data.
		NGUITools.SetActive(base.gameObject, true);
	}

	/// <summary>
	/// Cancel goes back to the profile without sending anything.
	/// </summary>
	private void BackPressed(GameObject go)
	{
		if ((bool)SocialHubMenu.Instance)
		{
			SocialHubMenu.Instance.ShowProfile();
		}
	}

	/// <summary>
	/// Sends the edit for the player's current group. The panel closes and the rudder is shown
	/// before the checks, so a rejected description still closes the panel. The request carries
	/// action_type "editgang" and goes through GangActionRequest with the stored group name.
	/// </summary>
	private void ApplyChanges(GameObject go)
	{
		if ((bool)_mainRudderScript)
		{
			_mainRudderScript.SetActive(true);
		}
		NGUITools.SetActive(base.gameObject, false);
		string text = NetworkManager.Base64Encode(descBoxText.text);
		if (NetworkManager.Instance.Censur_HasBadWords(ref text))
		{
			string important = Language.Get("DESCRIP_INVALID_CHAR", StringTable.LookupString(-1075472879));
			GUIManager.Instance.ShowImportantMessage(ref important);
			Debug.LogWarning(StringTable.LookupString(-1075452603));
			return;
		}
		// Uses the same notoriety clamping as CreateTribePressed.
		int result = 0;
		if (!int.TryParse(notorietyRequiredLabel.text, out result))
		{
			result = 0;
		}
		if (result < 0)
		{
			result = 0;
		}
		notorietyRequiredLabel.text = result.ToString();
		prevEncode = GameManager.Instance.GetMyTribeName();
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		jSONObject.AddField("action_type", "editgang");
		jSONObject.AddField("gang_name", GameManager.Instance.GetMyTribeName());
		jSONObject.AddField("gang_desc", text);
		jSONObject.AddField("gang_primary", Primary.ToString());
		jSONObject.AddField("gang_secondary", Secondary.ToString());
		jSONObject.AddField("emblem", Emblem);
		jSONObject.AddField("gang_type", gangType);
		jSONObject.AddField("min_notoriety", result);
		jSONObject.AddField("userId", GameManager.Instance.GetPlayerId());
		Hashtable hashtable = new Hashtable();
		hashtable.Add(StringTable.LookupString(-1075474902), GameManager.Instance.GetPlayerId());
		hashtable.Add("data", jSONObject.Print(prettyPrint: false));
		NetworkManager.Instance.Send_Request(new GangActionRequest(GameManager.Instance.GetTribeId(), hashtable, OnChangeTribeResponse, false));
	}

	private void OnChangeTribeResponse(string result)
	{
		if (!(this == null))
		{
			JSONObject jSONObject = new JSONObject(result, -2, storeLimit: false, parseStrNum: false);
			if (jSONObject.HasField("error"))
			{
				string str = jSONObject["error"].str;
				Debug.LogWarning(StringTable.LookupString(-1075452470) + str);
			}
			else
			{
				// Only a reply that carries tribe_name returns to the profile and raises the group
				// action event; an error is only logged.
				if (!jSONObject.HasField("tribe_name"))
				{
					return;
				}
				string tribeName = jSONObject["tribe_name"].str;
				if ((bool)SocialHubMenu.Instance)
				{
					SocialHubMenu.Instance.ShowProfile();
				}
				EventManager.Instance.AddEvent(PirateEventCreator.GangAction(PirateEventCreator.GangActionType.Unknown));
			}
		}
	}

	private void GangTypePressed(GameObject go)
	{
		// Switches between 0 and 1 and wraps back to 0 after 1.
		gangType++;
		if (gangType > 1)
		{
			gangType = 0;
		}
		UpdateGangTypeText();
	}

	private void UpdateGangTypeText()
	{
		if (gangTypeText != null)
		{
			switch (gangType)
			{
			// Any value other than 1 is shown as a public group.
			default:
				gangTypeText.text = Language.Get("PUBLIC_GANG", StringTable.LookupString(-1075472992)).ToUpper();
				break;
			case 1:
				gangTypeText.text = Language.Get("PRIVATE_GANG", StringTable.LookupString(-1075472992)).ToUpper();
				break;
			}
		}
	}

	/// <summary>
	/// These three are called by the picker items built in InitTribeCreation, and each one repaints
	/// the preview straight away.
	/// </summary>
	internal void SetSymbolIndex(int index)
	{
		Emblem = index;
		ApplyChanges();
	}

	internal void SetPrimaryColor(EmblemColor color)
	{
		Primary = color;
		ApplyChanges();
	}

	internal void SetSecondaryColor(EmblemColor color)
	{
		Secondary = color;
		ApplyChanges();
	}

	/// <summary>
	/// The primary colour tints the background pieces and the icon, and the secondary colour tints
	/// the emblem and the edge. For example, Emblem 3 selects the sprite "gangemblem3".
	/// </summary>
	private void ApplyChanges()
	{
		Color color = EnumToColor(Primary);
		Color color2 = EnumToColor(Secondary);
		if ((bool)createTribeSymbol)
		{
			createTribeSymbol.spriteName = "gangemblem" + Emblem;
			createTribeSymbol.color = color2;
		}
		if ((bool)createTribeBGCenter)
		{
			createTribeBGCenter.color = color;
		}
		if ((bool)createTribeBGLeft)
		{
			createTribeBGLeft.color = color;
		}
		if ((bool)createTribeBGRight)
		{
			createTribeBGRight.color = color;
		}
		if ((bool)createTribeIcon)
		{
			createTribeIcon.color = color;
		}
		if ((bool)createTribeEdge)
		{
			createTribeEdge.color = color2;
		}
	}

	private string GetTribeData(JSONObject response, string fieldName)
	{
		// A missing field gives an empty string instead of a null access.
		if (response[fieldName] == null)
		{
			return string.Empty;
		}
		return response[fieldName].str;
	}
}
