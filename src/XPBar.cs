/*
 * Shows a leader's level, an experience label and an experience slider, filled from LeaderManager
 * for a given unit type. The slider is found lazily on the same GameObject the first time
 * Refresh(UnitTypes) runs.
 */
using UnityEngine;

public class XPBar : MonoBehaviour
{
	private Transform m_CachedTransform;
	private GameObject m_CachedGameObject;
	
	public UILabel leaderLevelLabel;
	public UILabel Leader_XPLabel;
	
	private UISlider m_Slider;
	private bool m_Initialized = false;
	
	void Initialize ()
	{
		m_Initialized = true;
		
		// The slider may be absent, which is why every later use checks it for null.
		m_Slider = cachedTransform.GetComponent<UISlider>();
	}
	
	/// <summary>
	/// Caches the transform lookup after the first access.
	/// </summary>
	public Transform cachedTransform
	{
		get
		{
			if (m_CachedTransform == null)
				m_CachedTransform = transform;
			return m_CachedTransform;
		}
	}
	
	public GameObject cachedGameObject
	{
		get
		{
			if (m_CachedGameObject == null)
				m_CachedGameObject = gameObject;
			return m_CachedGameObject;
		}
	}

	private void OnEnable()
	{
		// This calls the parameterless overload, so the labels and slider change only through
		// Refresh(UnitTypes).
		Refresh();
	}
	
	public void Refresh()
	{
	}
	
	public void Refresh(UnitTypes unittype)
	{
		if(!m_Initialized)
			Initialize();
		
		// With no leader type, the display resets to level 1, XP 0 and an empty bar.
		if (unittype == UnitTypes.NONE)
		{
			if (leaderLevelLabel)
			{
				leaderLevelLabel.text = 1 + "";
			}
			
			
			if (Leader_XPLabel)
			{
				Leader_XPLabel.text = 0 + "";
			}
			
			if (m_Slider != null)
			{
				m_Slider.value = 0;
			}
			
			return;
		}
		
		if (leaderLevelLabel)
		{
			leaderLevelLabel.text = LeaderManager.Instance.GetLevel(unittype) + "";
		}

	    if (Leader_XPLabel)
		{
	        // At max level the localized YB_MAXLEVEL text replaces the "xp/next" form, for example
	        // "250/400".
	        if (LeaderManager.Instance.GetLeaderIsMaxLevel(unittype))
	        {
	            Leader_XPLabel.text = Language.Get("YB_MAXLEVEL");
	        }
	        else
	        {
                Leader_XPLabel.text = LeaderManager.Instance.GetXP(unittype) + "/" + LeaderManager.Instance.GetXPNext(unittype);    
	        }
		}

		if (m_Slider != null)
		{
			// NGUI slider values run from 0 to 1, so this expects a progress fraction.
			m_Slider.value = LeaderManager.Instance.GetCurrentXPProgress(unittype);
		}
	}
}
