/*
 * Drives a gift barrel placed on a building. On the player's own stronghold it stays hidden behind
 * a mark until pressed; then it shows the chest, bounces it, and after one second opens the
 * receive-gift dialog. In any other level it plays a burial sound and effect, and shows the mark
 * once the expand clip ends. The building found among its parents supplies the amounts, message
 * and sender. RemoveBarrel ends the barrel either through that building or by destroying this
 * object.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class GiftBarrel : TouchableObject
{
	/// <summary>
	/// These amounts are set only in Start's own-stronghold branch.
	/// </summary>
	private ObscuredInt m_GoldAmount;
	private ObscuredInt m_RumAmount;
	private ObscuredInt m_SkullAmount;

	public GameObject		m_CollectParticleResource;
	public Animation        ChestAnimatorComponent;
	public GameObject       ChestRoot;
	public Renderer         HiddenMarkRenderer;
	public GameObject 		BuryParticleEffect;

	public Building			m_Building;

	/// <summary>
	/// This is the fraction of storage space used when the building's data holds no amount. For
	/// example, 0.01 × 1234 gives 12.34, truncated to 12.
	/// </summary>
	public float			m_GoldAmountPercentFromMax = 0.01f;
	public float			m_RumAmountPercentFromMax = 0.01f;

	public int GoldAmount { get { return m_GoldAmount; } }
	public int RumAmount { get { return m_RumAmount; } }
	public int SkullAmount { get { return m_SkullAmount; } }
	public string Message { get { return m_Message; } }
	/// <summary>
	/// Returns empty when no building was found, so UI text can still be built.
	/// </summary>
	public string PlayerName { get { return m_Building ? m_Building.Data.messageAuthorName : string.Empty; } }
	public string PlayerId { get { return m_Building ? m_Building.Data.messageAuthor : string.Empty; } }

	private string m_Message = string.Empty;
	/// <summary>
	/// True only in a STRONGHOLD level. It gates the touch subscription, collection and removal
	/// through the building.
	/// </summary>
	private bool m_IsMine = false;

	public string m_CollectSfx = "sfx_chest_tap";

	private void Awake()
	{
		Debug.Log("GiftBarrel::Awake");
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		// Only the own-stronghold branch of Start subscribes, so only then is there a handler to
		// remove.
		if(m_IsMine)
			UnsubscribeTouchSignal();
	}

	public override void Start()
	{
		if (ChestAnimatorComponent == null)
		{
			Debug.LogWarning("No Animation component for GiftBarrel");
			// Moving the chest far away hides it without disabling it; resetting its local
			// position brings it back.
			if (ChestRoot != null)
				ChestRoot.transform.localPosition = Vector3.one * -10000f;
		}
		else
		{
			// The expand clip plays in both modes, and the visitor branch below waits for its
			// length.
			if (ChestAnimatorComponent.GetClip("ANIM_EXPAND_ANTISPIN"))
				ChestAnimatorComponent.Play("ANIM_EXPAND_ANTISPIN");
			else
				Debug.LogWarning("No ANIM_EXPAND_ANTISPIN clip for GiftBarrel");
		}

		m_Building = NGUITools.FindInParents<Building>(gameObject);

		// This is an exact type match, so a subclass of BuildingGiftBarrel does not get the back
		// reference.
		if(m_Building.GetType() == typeof(BuildingGiftBarrel))
			((BuildingGiftBarrel)m_Building).m_GiftBarrel = this;

		m_IsMine = GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD;

		if (m_IsMine)
		{	
			if (ChestRoot != null)
				ChestRoot.transform.localPosition = Vector3.one * -10000f;
			
			SubscribeTouchSignal();

			// A stored non-zero amount wins. Zero falls back to the storage-space share, cast to
			// int after the multiplication.
			m_GoldAmount = m_Building.Data.giftGoldAmount != 0 ? m_Building.Data.giftGoldAmount : ((int)(m_GoldAmountPercentFromMax * BuildingManager.Instance.GetGoldStorageSpace()));
			m_RumAmount = m_Building.Data.giftRumAmount != 0 ? m_Building.Data.giftRumAmount : ((int)(m_RumAmountPercentFromMax * BuildingManager.Instance.GetRumStorageSpace()));
			// Skulls have no fallback, so zero here grants no skulls.
			m_SkullAmount = m_Building.Data.giftSkullsAmount;
			m_Message = m_Building.Data.messageText;
		}
		else
		{
			if(HiddenMarkRenderer)
				HiddenMarkRenderer.enabled = false;
			if(AudioManager.sharedInstance)
				AudioManager.sharedInstance.playSfx("sfx_eventbuoy_buried");
			// The burial effect spawns one unit above the barrel and is destroyed after two
			// seconds.
			if(BuryParticleEffect)
				Destroy(Instantiate(BuryParticleEffect, transform.position + Vector3.up, Quaternion.identity) as GameObject, 2f);

			// Without the component or clip the hidden mark is shown at once.
			if (ChestAnimatorComponent != null && ChestAnimatorComponent.GetClip("ANIM_EXPAND_ANTISPIN") != null)
				Invoke("ShowHiddenMark", ChestAnimatorComponent["ANIM_EXPAND_ANTISPIN"].length);
			else
				ShowHiddenMark();
		}

		base.Start();
	}

	private void SubscribeTouchSignal()
	{
		// Hooks BeginCollect to presses on this object. BeginCollect removes it again, so one
		// press starts one collection.
		onPress += BeginCollect;
	}

	private void UnsubscribeTouchSignal()
	{
		onPress -= BeginCollect;
	}

	private void Update()
	{
	}

	public void BeginCollect(TouchableObject to)
	{
		if (!m_IsMine)
			return;

		Debug.Log("GiftBarrel::BeginCollect");
		
		if (AudioManager.sharedInstance)
			AudioManager.sharedInstance.playSfx("sfx_chest_spawn");

		// Resetting the local position brings the chest back from its far-off hiding place.
		if (ChestRoot != null)
			ChestRoot.transform.localPosition = Vector3.zero;

		if (HiddenMarkRenderer)
			HiddenMarkRenderer.enabled = false;
		
		// Presses stop restarting the collection while the dialog is pending; HideBarrel
		// subscribes again.
		UnsubscribeTouchSignal();

		if (ChestAnimatorComponent != null && ChestAnimatorComponent.GetClip("ANIM_BOUNCE") != null)
			ChestAnimatorComponent.Play("ANIM_BOUNCE");

		// The dialog opens one second later, after the bounce starts; removal is left to the
		// dialog's buttons.
		Invoke("CollectPopUp", 1f);
	}

	/// <summary>
	/// Shows the mark and keeps the chest hidden. It is used after the visitor burial animation and
	/// when the barrel is hidden again.
	/// </summary>
	private void ShowHiddenMark()
	{
		if (HiddenMarkRenderer)
			HiddenMarkRenderer.enabled = true;
		if (ChestRoot != null)
			ChestRoot.transform.localPosition = Vector3.one * -10000f;
	}

	/// <summary>
	/// Grants the gift directly, without the dialog. Each positive amount gets a message placed 60
	/// units below the previous one, and the sender line appears only on the first message.
	/// </summary>
	private void Collect()
	{
		if (!m_IsMine)
			return;

		Debug.Log("GiftBarrel::Collect");
		
		if (AudioManager.sharedInstance)
			AudioManager.sharedInstance.playSfx(m_CollectSfx);

		if (m_CollectParticleResource)
			Destroy(Instantiate(m_CollectParticleResource, transform.position + Vector3.up, Quaternion.identity) as GameObject, 2f);

		if (GUIManager.Instance != null)
		{
			EventManager.Instance.AddEvent( PirateEventCreator.TreasureTapped(0, CommonConstants.LANDMARK_TYPE[LandmarkType.GIFTBARREL]) );

			string senderText = string.Empty;
			if(m_Building)
			{
				senderText = Language.Get("S_RECEIVE_GIFT_TEXT", "gui").Replace("[playername]", m_Building.Data.messageAuthorName);
			}

			Vector2 gmgcPosition = GUIManager.Instance.CalcLastTouchPosition();

			if (m_GoldAmount > 0)
			{
				// When gold storages are full, nothing is added and the message shows zero.
				if (!BuildingManager.Instance.AreGoldStoragesFull())
				{
					GameManager.Instance.AddGold(m_GoldAmount);
					
					if (MissionManager.Instance)
					{
						MissionManager.Instance.IncStat(MissionManager.StatsTypes.GOLD_COLLECTED, m_GoldAmount);
						DailyMissionManager.Instance.IncStat(DailyMissionManager.StatsTypes.GOLD_COLLECTED, m_GoldAmount);
					}
					GUIManager.Instance.ShowCollectMessage2D(m_GoldAmount, "TEXTURE_TRESURE_GOLD_COLLECT", gmgcPosition, senderText);
					senderText = string.Empty;
					gmgcPosition.y -= 60;
				}
				else
				{
					GUIManager.Instance.ShowCollectMessage2D(0, "TEXTURE_TRESURE_GOLD_COLLECT", gmgcPosition, senderText);
					senderText = string.Empty;
					gmgcPosition.y -= 60;
				}
			}

			if (m_RumAmount > 0)
			{
				// Rum follows the same rule: full storages add nothing and show zero.
				if (!BuildingManager.Instance.AreRumStoragesFull())
				{
					GameManager.Instance.AddRum(m_RumAmount);
					
					if (MissionManager.Instance)
					{
						MissionManager.Instance.IncStat(MissionManager.StatsTypes.RUM_COLLECTED, m_RumAmount);
						DailyMissionManager.Instance.IncStat(DailyMissionManager.StatsTypes.RUM_COLLECTED, m_RumAmount);
					}
					GUIManager.Instance.ShowCollectMessage2D(m_RumAmount, "TEXTURE_TREASURE_RUM_COLLECT", gmgcPosition, senderText);
					senderText = string.Empty;
					gmgcPosition.y -= 60;
				}
				else
				{
					GUIManager.Instance.ShowCollectMessage2D(0, "TEXTURE_TREASURE_RUM_COLLECT", gmgcPosition, senderText);
					senderText = string.Empty;
					gmgcPosition.y -= 60;
				}
			}

			if (m_SkullAmount > 0)
			{
				// Skulls ignore storage limits and are added to the current count.
				GameManager.Instance.SetSkulls( GameManager.Instance.GetSkulls() + m_SkullAmount);

				GUIManager.Instance.ShowCollectMessage2D(m_SkullAmount, "TEXTURE_TRESURE_GOLD_COLLECT", gmgcPosition, senderText);
			}
		}
		
		// Removal happens even when GUIManager is missing and nothing was granted.
		RemoveBarrel();
	}

	private void CollectPopUp()
	{
		if (!m_IsMine)
			return;

		// Passes this barrel so the dialog can read its amounts, message and sender.
		GUIManager.Instance.ShowReceiveGiftDialog(this);

		// delete barrel on other method
	}


	/// <summary>
	/// Returns the barrel to its hidden, tappable state so the gift can be opened again.
	/// </summary>
	public void HideBarrel()
	{
		ShowHiddenMark();
		
		SubscribeTouchSignal();

		if (ChestRoot != null)
			ChestRoot.transform.localPosition = Vector3.one * -10000f;
	}

	public void RemoveBarrel()
	{
		// Own barrels go through BuildingManager so the building is removed. Otherwise only this
		// object is destroyed and any parent building stays.
		if(m_Building != null && m_IsMine)
		{
			BuildingManager.Instance.DestroyBuilding(m_Building);
		}
		else
		{
			Debug.LogWarning(name + " no building comp");
			Destroy(gameObject);
		}
	}

	private void CloseInputUI(string reason)
	{
		float heightOffset = 0f;

		Vector2 lastTouchPos = UICamera.lastTouchPosition;
		float screenHeight = Screen.height;
		// Scales the touch's distance from the screen middle to a 1536-high reference. On a
		// 768-high screen, a touch at y 200 gives -184, times 2, which is -368.
		float heightScale = 1536f / screenHeight;

		if (lastTouchPos.y < screenHeight * 0.5f)
			heightOffset = -( screenHeight * 0.5f - lastTouchPos.y );
		else if (lastTouchPos.y > screenHeight * 0.5f)
			heightOffset = lastTouchPos.y - screenHeight * 0.5f;

		heightOffset *= heightScale;

        // The reason is treated as a language key and shown as an important message.
        string cancelReason = Language.Get(reason);
		GUIManager.Instance.ShowImportantMessage(ref cancelReason);
	}
}
