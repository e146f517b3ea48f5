/*
 * Listens for gang consumable alerts and shows one floating indicator above this object. This
 * happens only in stronghold levels and only while no replay is recording. Alerts whose ID repeats
 * are dropped. A shown alert is kept in static fields, so a new handler that starts before the
 * indicator is dismissed shows it again. LateUpdate keeps the indicator at a fixed height above
 * this transform on screen. The indicator's DestroyCallback clears the retry flag and hides it.
 */
using System;

using UnityEngine;

public class GangConsumableIndicatorHandler : MonoBehaviour
{
	public float GCDonationIndicatorHeight = 5.5f;
	
	internal static GangConsumableIndicatorHandler Instance = null;
	
	public static string lastID = string.Empty;
	
	GameObject m_GCIndicator;

	Vector3 screenPos;
	
	/// <summary>
	/// Static, so the pending alert survives this instance being destroyed and recreated.
	/// </summary>
	static bool retryAddGCIndicator = false;
	
	static string prevUsedBy = string.Empty;
	static PowerupType prevConsumbleType = PowerupType.GangBottleOfGrog;
	
	static string prevID;
	
	Transform m_CachedTransform;
	public Transform cachedTransform
	{
		get
		{
			if (!m_CachedTransform)
			{
				m_CachedTransform = transform; 
			}
			return m_CachedTransform;
		}
	}
	
	GameObject m_CachedGameObject;
	public GameObject cachedGameObject
	{
		get
		{
			if (!m_CachedGameObject)
			{
				m_CachedGameObject = gameObject;
			}
			return m_CachedGameObject;
		}
	}
	
	
	/// <summary>
	/// Instance and the event subscription are set up here and undone in OnDestroy.
	/// </summary>
	void Start()
	{
		Instance = this;
		
		UnitManager.GCItemUsedAlert += OnGCAlert;
		
		if (retryAddGCIndicator == true)
		{
			// lastID is cleared first so the stored alert is not dropped as a duplicate by
			// OnGCAlert.
			lastID = string.Empty;
			OnGCAlert(prevConsumbleType, prevUsedBy, prevID);
		}
	}
	
	void OnDestroy()
	{
		Instance = null;
		
		UnitManager.GCItemUsedAlert -= OnGCAlert;
		
		if (m_GCIndicator)
		{
			NGUITools.SetActive(m_GCIndicator, false);
		}
	}
	
	void LateUpdate()
	{
		if (m_GCIndicator == null || m_GCIndicator.activeSelf == false)
		{
			return;
		}
		
		// The point is raised GCDonationIndicatorHeight world units above this object before
		// conversion. z is zeroed so only the screen x and y are used.
		screenPos = ToolKit.GetPositionOnScreen(cachedTransform.position + (Vector3.up * GCDonationIndicatorHeight));
		
		screenPos.z = 0.0f;
		
		m_GCIndicator.gameObject.transform.localPosition = screenPos;
		
	}

	void OnGCAlert(PowerupType consumableType, String usedBy, String uniqueID)
	{
		// Prevent same alert.
		if (uniqueID == lastID)
		{
			return;
		}
		
		// The alert is recorded only when the indicator was actually shown. An alert rejected by
		// the level or replay check can therefore arrive again with the same ID.
		if (AddGCIndicator(consumableType, usedBy) == true)
		{
			lastID = uniqueID;
			prevID = uniqueID;
			prevUsedBy = usedBy;
			prevConsumbleType = consumableType;
			retryAddGCIndicator = true;
		}
	}
	
	internal bool AddGCIndicator(PowerupType consumableType, string usedBy)
	{
		if (GameManager.Instance == null || GameManager.Instance.CurrentLevel == null || GameManager.Instance.CurrentLevel.LevelType != LevelType.STRONGHOLD)
		{
			return false;
		}
		
		if (ReplayManager.Instance.IsRecording() == true)
		{
			return false;
		}
		
		// The indicator comes from GUIManager once and is reused until DestroyCallback clears the
		// reference.
		if (m_GCIndicator == null)
		{
			m_GCIndicator = GUIManager.Instance.AddGCIndicator();
		}
		
		if (m_GCIndicator == null)
		{
			return false;
		}
		
		GangConsumableIndicator gci = m_GCIndicator.GetComponent<GangConsumableIndicator>();
		
		if (gci != null)
		{
			gci.target = transform;
			gci.parent = this;
			gci.Init(consumableType, usedBy);
		}
		
		if (m_GCIndicator)
		{
			NGUITools.SetActive(m_GCIndicator, true);
			
			TweenScale ts = null;
			
			ts = m_GCIndicator.GetComponent<TweenScale>();
			
			if (ts == null)
			{
				ts = m_GCIndicator.AddComponent<TweenScale>();
			}
			
			if (ts != null)
			{

				// Pulses between 0.85 and 1.25 scale over one second, after a random start delay
				// of 0.5 to 1 second.
				ts.from = new Vector3(0.85f, 0.85f, 0.85f);
				ts.to = new Vector3(1.25f, 1.25f, 1.25f);

				ts.duration = 1f;
				ts.style = UITweener.Style.PingPong;
				ts.method = UITweener.Method.BounceOut;
				ts.ResetToBeginning();
				
				ts.enabled = true;
				ts.delay = UnityEngine.Random.Range(0.5f, 1.0f);
			}
		}
		
		return true;
	}
	
	internal void DestroyCallback()
	{
		// Unity's destroyed check, needed because the indicator calls back after a two-second
		// delay.
		if (this == null)
		{
			return;
		}

		// Cleared before the level checks, so a dismissed alert is not replayed even outside a
		// stronghold.
		retryAddGCIndicator = false;
		
		if (GUIManager.Instance == null || GameManager.Instance == null || GameManager.Instance.CurrentLevel == null || GameManager.Instance.CurrentLevel.LevelType != LevelType.STRONGHOLD)
		{
			return;
		}
		
		GUIManager.Instance.HideGCIndicator();
		
		// Dropping the reference makes the next alert fetch an indicator from GUIManager again.
		m_GCIndicator = null;
	}
}
