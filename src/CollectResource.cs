/*
 * Drives an on-screen collect button that hovers over a building producing gold or rum. LateUpdate
 * keeps the button pinned above the building's screen position until it is collected. SetClickType
 * picks the resource, sets up the tap hint and subscribes HandleGUI to the matching GameManager
 * change event, which OnDestroy removes again. A click collects into GameManager when storage has
 * room, plays sound and particles, updates the building, mission stats and a floating message, and
 * starts HideSelf to fly the icon toward the HUD and destroy it. When storage is full, only a
 * message is shown. HandleGUI swaps in the "full" sprite and stops the pulse tween whenever totals
 * reach capacity.
 */
using System.Collections;
using UnityEngine;

public class CollectResource : MonoBehaviour
{
	public float			offset = 3.5f;
	public GameObject		goldParticleResource;
	public GameObject		rumParticleResource;
	public UISprite			image;
	public UISprite			movedIcon;

	/// <summary>
	/// Stays at the enum's default until SetClickType is called; OnClick, HandleGUI and OnDestroy
	/// all branch on it.
	/// </summary>
	private CollectibleType	collectType;
	private Transform		mTransform;
	private TweenScale		mtweenScale;
	private Building		ownerBuilding;
	public  Building		OwnerBuilding {
		get { return ownerBuilding; }
		set { ownerBuilding = value; }
	}


	private void Start()
	{
		if (image)
			NGUITools.SetActive(image.gameObject, true);

		if (movedIcon)
			NGUITools.SetActive(movedIcon.gameObject, false);
		mTransform = transform;
	}
	/// <summary>
	/// Raises the late update event.
	/// </summary>
	void LateUpdate()
	{
		if (OwnerBuilding != null)
		{ 
			// Uses the building's center anchor when it has one, otherwise its root transform,
			// raised offset world units before projecting to the screen.
			Vector3 bPos = OwnerBuilding.centerAnchor ? OwnerBuilding.centerAnchor.position : OwnerBuilding.cachedTransform.position;
			Vector3 tmp = ToolKit.GetPositionOnScreen(bPos + Vector3.up * offset);
			mTransform.localPosition = new Vector3(tmp.x, tmp.y, 0);
		}
	}

	/// <summary>
	/// Raises the click event.
	/// </summary>
	private void OnClick()
	{ 
		if (collectType == CollectibleType.Gold) {
			CollectGold();
		}else if(collectType == CollectibleType.Rum)
		{
			CollectRum();
		}
	}

	
	internal void SetClickType(CollectibleType type)
	{ 
		collectType = type;		
		// Called before subscribing so the sprite reflects the current fill state right away
		// rather than waiting for the first change event.
		HandleGUI();
		if (movedIcon) {
			if(type == CollectibleType.Rum){
				// Each call adds a subscription, and OnDestroy removes one for whichever type is
				// set when the object is destroyed.
				GameManager.onRumChanged += HandleGUI;
				movedIcon.spriteName = Consts.UI_ICON_RUM;
				// An existing HintElement is reconfigured instead of adding a second one; both
				// branches give the same TAP style and 80 offset.
				if(gameObject.GetComponent<HintElement>() == null){
					HintElement hint = gameObject.AddComponent<HintElement>();
					if(hint != null){
						hint.AssosiatedHint = TutorialsManager.Hint.CollectRum;
						hint.style = TutorialsManager.HintStyle.TAP;
						hint.offset = 80f;
					}
				}else{
					HintElement hint = gameObject.GetComponent<HintElement>();
					hint.AssosiatedHint = TutorialsManager.Hint.CollectRum;
					hint.style = TutorialsManager.HintStyle.TAP;
					hint.offset = 80f;
				}
			}
			else if(type == CollectibleType.Gold){
				GameManager.onGoldChanged += HandleGUI;
				movedIcon.spriteName = Consts.UI_ICON_GOLD;
				if(gameObject.GetComponent<HintElement>() == null){
					HintElement hint = gameObject.AddComponent<HintElement>();
					if(hint != null){
						hint.AssosiatedHint = TutorialsManager.Hint.CollectGold;
						hint.style = TutorialsManager.HintStyle.TAP;
						hint.offset = 80f;
					}
				}else{
					HintElement hint = gameObject.GetComponent<HintElement>();
					hint.AssosiatedHint = TutorialsManager.Hint.CollectGold;
					hint.style = TutorialsManager.HintStyle.TAP;
					hint.offset = 80f;
				}
			}
		}
	}


	/// <summary>
	/// Movement animation from screen to trap
	/// </summary>
	IEnumerator HideSelf()
	{
		// After one frame ownerBuilding is cleared. That stops LateUpdate from pinning the button,
		// so the tween can move it, and it makes any further click do nothing, since both collect
		// methods require an owner.
		yield return null;
		ownerBuilding = null;
	
		if (image)
			NGUITools.SetActive(image.gameObject, false);

		if (movedIcon)
			NGUITools.SetActive(movedIcon.gameObject, true);
		Vector3 toPosition;
		// Gold and rum fly to different fixed UI coordinates.
		if (collectType == CollectibleType.Gold)
			toPosition = new Vector3(-958f, 700f, 0f);
		else
			toPosition = new Vector3(-402f, 675f, 0f);
		TweenPosition.Begin(gameObject, 0.5f, toPosition).method = UITweener.Method.EaseInOut;
		// The object is destroyed after 0.35 s, before the 0.5 s tween would finish.
		yield return new WaitForSeconds(0.35f);
		
		Object.Destroy(gameObject);
	}
	/// <summary>
	/// Collects the rum.
	/// </summary>
	private void CollectRum()
	{
		if (ownerBuilding != null && gameObject != null)
		{ 
			// Storage is checked before RequestCollect, so a full storage leaves the building's
			// stock untouched and only shows a message.
			if (!BuildingManager.Instance.AreRumStoragesFull())
			{
				int premiumAmount = 0; 
				// AddRum returns the amount actually added (f) and reports a second amount through
				// premiumAmount. A nonzero premiumAmount is added back to the building's
				// ItemAmount below before UpdateData.
				int f = GameManager.Instance.AddRum(ownerBuilding.RequestCollect(), false, ref premiumAmount);
				StartCoroutine(HideSelf());
				AudioManager.sharedInstance.PlaySound (Consts.AUDIO_REWARD_GOT, false);
				if (rumParticleResource)
				{
					Vector3 pos = ownerBuilding.centerAnchor ? ownerBuilding.centerAnchor.position : ownerBuilding.cachedTransform.position; 
					pos.y += 5.1f;
					// Rum particles spawn 5.1 units above the anchor, are parented to the building
					// and are removed after 2 seconds.
					GameObject go = Instantiate(rumParticleResource, pos, Quaternion.identity) as GameObject;

					if (go != null)
					{
						go.transform.parent = ownerBuilding.cachedTransform;
						Destroy(go, 2);

						Vector3 goPos = pos;
						goPos.y += 1f;
					}
				}
				// Floating text, mission stats and the reward notification only happen when
				// something was actually added.
				if (f > 0)
				{
					if (premiumAmount != 0)
					{
						ownerBuilding.Data.ItemAmount += premiumAmount;
					}
					ownerBuilding.UpdateData(true);

					// show floating texts
					ShowCollectMessage(f, Consts.UI_ICON_RUM, new Color(0.917647066f,0.396078438f,0.0392156877f));
					MissionManager.Instance.IncStat(MissionManager.StatsTypes.RUM_COLLECTED, f);   
					DailyMissionManager.Instance.IncStat(DailyMissionManager.StatsTypes.RUM_COLLECTED, f);
					GUIManager.Instance.ShowRewardNotification (Consts.UI_REWARD_GOT);
				}
			}
			else
			{
				ShowCollectMessage(Consts.UI_MESSAGE_RUM_STORAGE_FULL);
				GUIManager.Instance.ShowRewardNotification(Consts.UI_REWARD_FULL);
			}
		}
	}

	/// <summary>
	/// Collects the gold.
	/// </summary>
	private void CollectGold()
	{
		if (ownerBuilding != null && gameObject != null)
		{
			if (!BuildingManager.Instance.AreGoldStoragesFull())
			{
				int premiumAmount = 0;
				int f = GameManager.Instance.AddGold(ownerBuilding.RequestCollect(), false, ref premiumAmount); 
				AudioManager.sharedInstance.PlaySound (Consts.AUDIO_COIN_GOT, false);
				StartCoroutine(HideSelf());
				
				if (goldParticleResource)
				{
					Vector3 pos = ownerBuilding.centerAnchor ? ownerBuilding.centerAnchor.position : ownerBuilding.cachedTransform.position;
					pos.y += 6.4f;
					// Gold particles spawn 6.4 units above the anchor at double scale and, unlike
					// rum, are not parented to the building.
					GameObject go = Instantiate(goldParticleResource, pos, Quaternion.identity) as GameObject;
					go.transform.localScale *= 2;

					if (go != null)
					{ 
						Destroy(go, 2);	  

						Vector3 goPos = pos;
						goPos.y += 1f;
					}
				}
				if (f > 0)
				{
					if (premiumAmount != 0)
					{
						ownerBuilding.Data.ItemAmount += premiumAmount;
					}
					ownerBuilding.UpdateData(true);
						
					// show floating texts
					ShowCollectMessage(f, Consts.UI_ICON_GOLD, new Color(0.929411769f,0.956862748f,0.133333340f));
					MissionManager.Instance.IncStat(MissionManager.StatsTypes.GOLD_COLLECTED, f);    
					DailyMissionManager.Instance.IncStat(DailyMissionManager.StatsTypes.GOLD_COLLECTED, f);
					GUIManager.Instance.ShowRewardNotification (Consts.UI_GOLD_GOT);
				}
			}
			else
			{
				ShowCollectMessage(Consts.UI_MESSAGE_GOLD_STORAGE_FULL);
				GUIManager.Instance.ShowRewardNotification(Consts.UI_REWARD_FULL);
			}
		}
	}
	
	
	/// <summary>
	/// Shows the collect message.
	/// </summary>
	/// <param name="amount">Amount.</param>
	/// <param name="title">Title.</param>
	/// <param name="color">Color.</param>
	private void ShowCollectMessage(int amount, string title, Color color)
	{
		// screens dimensions (NGUI units)
		Vector2 screenPos = UICamera.lastTouchPosition;
		// Converts the last touch from pixels with a bottom-left origin to center-origin units
		// scaled to a 1536-unit-high screen. For example, a 1024x768 screen and a touch at (800,
		// 200) give y = -(384 - 200) = -184 and x = 800 - 512 = 288, which scale by 2 to (576,
		// -368).
		float worldScreenHeight = Screen.height;
		float worldScreenWidth = Screen.width;
		float scaleFactor = 1536f/worldScreenHeight;
		
		if(screenPos.y < worldScreenHeight * 0.5f)
		{
			screenPos.y = -(worldScreenHeight * 0.5f - screenPos.y);
		}
		else if(screenPos.y > worldScreenHeight * 0.5f)
		{
			screenPos.y = screenPos.y - worldScreenHeight * 0.5f;
		}
		
		if(screenPos.x < worldScreenWidth * 0.5f)
		{
			screenPos.x = -(worldScreenWidth * 0.5f - screenPos.x);
		}
		else if(screenPos.x > worldScreenWidth * 0.5f)
		{
			screenPos.x = screenPos.x - worldScreenWidth * 0.5f;
		}
		
		screenPos.y = screenPos.y * scaleFactor;
		screenPos.x = screenPos.x * scaleFactor;

		string titleToShow = title;
		// The icon constant is passed as the title, alongside the amount, position and tint.
		GUIManager.Instance.ShowCollectMessage(amount, titleToShow, screenPos, color, "", true);
	}
	
	/// <summary>
	/// Shows the collect message.
	/// </summary>
	/// <param name="title">Title.</param>
	private void ShowCollectMessage(string title)
	{
		// screens dimensions (NGUI units)
		float screenPosY = 0;
		
		float worldScreenHeight = Screen.height;
		float scaleFactor = 1536f/worldScreenHeight;
		
		if(UICamera.lastTouchPosition.y < worldScreenHeight * 0.5f)
		{
			screenPosY = -(worldScreenHeight * 0.5f - UICamera.lastTouchPosition.y);
		}
		else if(UICamera.lastTouchPosition.y > worldScreenHeight * 0.5f)
		{
			screenPosY = UICamera.lastTouchPosition.y - worldScreenHeight * 0.5f;
		}
		
		screenPosY = screenPosY * scaleFactor;
		
		// Only the localized text is shown as an important message; the vertical position computed
		// above is not passed on.
		string titleToShow = Language.Get(title);
		GUIManager.Instance.ShowImportantMessage(ref titleToShow);
	}

	/// <summary>
	/// Runs on the matching resource change event and once from SetClickType.
	/// </summary>
	private void HandleGUI()
	{
		if (image == null)
			return;

		if (mtweenScale == null) 
			mtweenScale = GetComponent<TweenScale>();

		// The sprite name is the resource's collect prefix, with the "full" suffix appended when
		// the player's total has reached its capacity.
		string collectResourceType = string.Empty;
		bool fullResource = false;

		if(collectType == CollectibleType.Rum){
			collectResourceType = Consts.UI_NTR_RUM_COLLECT;
			if((float)GameManager.Instance.GetTotalRum() >= GameManager.Instance.GetMaxRumCapacity()){
				fullResource = true;
			}
		}else if(collectType == CollectibleType.Gold){
			collectResourceType = Consts.UI_NTR_GOLD_COLLECT;
			if((float)GameManager.Instance.GetTotalGold() >= GameManager.Instance.GetMaxGoldCapacity()){
				fullResource = true;
			}
		}
		if(fullResource){
			collectResourceType += Consts.UI_NTR_COLLECT_FULL;	
		}
		image.spriteName = collectResourceType;

		// The scale tween pulses only while there is room to collect.
		if (mtweenScale) 
			mtweenScale.enabled = !fullResource;
	}

	private void OnDestroy()
	{ 
		// Only the event for the current collectType is unsubscribed, matching what SetClickType
		// subscribed.
		if (collectType == CollectibleType.Rum){
			if(GameManager.onRumChanged != null)
				GameManager.onRumChanged -= HandleGUI;
		}else if (collectType == CollectibleType.Gold){
			if(GameManager.onGoldChanged != null)
				GameManager.onGoldChanged -= HandleGUI;
		}
	}
}
