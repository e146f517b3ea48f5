/*
 * Shows one buff offer in the shop. SetBuff loads the buff's static data from BuffManager, fills
 * the labels, sprites and buy button, then either locks the row for a too-low shop level or
 * switches it by whether the buff is active. While the buff runs, a coroutine refreshes the
 * duration bar and time label once per second, and BuffManager state-change events keep the row in
 * step with later changes to this buff.
 */
using UnityEngine;
using System;
using System.Collections;

public class BuffShopItem : MonoBehaviour 
{
	internal BuffShop	parentShop;
	public	BuyBuffButton  	_buttonScript; 
	public	BuffID		 	_buffID;
	public	UISprite		_buffSprite; 
	public	UISprite		_buffSpriteSmall; 
	public	UILabel 		_nameLabel;
	public 	UILabel 		_descriptionLabel;
	public 	UILabel 		_yieldAmountLabel;
	public 	UILabel 		_durationLabel;
	public 	GameObject 		_grayOutLayer;
	public UISprite 		_fillBar;
	public UISprite 		_emptyBar;
	public UISprite 		_specularBar;
	
	protected InGameCurrency _currency = InGameCurrency.RUM;
	protected int 			 _currencyAmount = 0;
	protected string 		 _nameLocalization = "";
	
	protected BuffCategory _category;
	protected buffYieldType 	 _yieldType;
	protected int 			 _yield = 0;
	protected int 			 _priority = 0;
	protected int 			 _duration = 0;
	protected int 			 _levelRequirement = 0;
	
	protected bool	_inUse = true;
	
	public GameObject _durationBar;
	public UISlider _durationBarSlider;
	
	private bool _isMaxLevel = false;
	
	// Timer-Updates
	private WaitForSeconds _timerDelay = new WaitForSeconds(1);
	private IEnumerator _durationRoutine;
	
	public Color _grayOutColor = new Color32(180, 180, 180, 255);

	#region OVERRIDE_FUNCTIONS
	// Use this for initialization
	void Awake () 
	{	
		// Subscribed here and removed in OnDestroy, so a destroyed row stops receiving BuffManager
		// events.
		BuffManager.OnPlayerStateChanged += OnBuffManagerBuffStateChanged;
	}

	void OnDestroy()
	{
		BuffManager.OnPlayerStateChanged -= OnBuffManagerBuffStateChanged;
		StopCoroutine(updateDurationBar());
	}
	#endregion
	
	#region DEPENDENCE_FUNCTIONS
	internal void SetBuff(BuffID idIn)
	{
		_buffID = idIn;
		// DEFAULT, a missing BuffManager or no static data for the id all destroy the row; Destroy
		// takes effect later in the frame, so each branch returns to skip the UI setup below.
		if (_buffID == BuffID.DEFAULT)
		{
			Destroy(gameObject);
			return;
		}
		else
		{
			StaticBuff buff = new StaticBuff();
			buff.Init();

			// load corresponding base buff staticdata
			if (BuffManager.Instance != null)
			{
				_inUse = BuffManager.Instance.IsActive(true, _buffID);

				if (BuffManager.Instance.GetStaticBuff(_buffID, ref buff))
				{
					_currency		= buff.currency;
					// Duration, level requirement and yield are truncated to int, dropping any
					// fraction.
					_duration		= (int)buff.duration;
					_levelRequirement = (int)buff.levelRequirement;
					_nameLocalization = buff.nameLocalized;
					_currencyAmount = buff.price;
					_priority		= buff.priority;
					_yield			= (int)buff.yieldMax;
					_yieldType		= buff.yieldType;
					_category		= buff.category;
				}
				else
				{
					Destroy(gameObject);
					return;
				}
			}
			else
			{
				Destroy(gameObject);
				return;
			}
		}

		// Item Informations
		if (_buttonScript != null) 
		{
			_buttonScript.Init(this, _buffID, _currency, _currencyAmount);
		}
		
		if (_nameLabel != null)
		{
			_nameLabel.text = Language.Get(_nameLocalization);
		}
		
		if(BuffManager.Instance)
		{
			BuffManager.Instance.GetYieldTypeSprite(_yieldType, ref _buffSprite, ref _buffSpriteSmall);
		}
		
		if (_yieldAmountLabel != null)
		{
			// Mathf.Sign returns 1 for zero, so 15 shows "+15 %", 0 shows "+0 %", and -10 shows
			// "-10 %" because the number already carries its minus.
			string sign = Mathf.Sign(_yield) >= 0 ? "+" : "";
			_yieldAmountLabel.text = sign + _yield + " %";	
		}
		
		if (_descriptionLabel != null && _yieldAmountLabel != null)
		{
			// The text key is the buff id's enum name plus "_Desc", and %Time% is replaced by the
			// whole-number duration.
			_descriptionLabel.text = Language.Get(_buffID.ToString() + "_Desc").Replace("%Time%", _duration.ToString());
		}
		
		//Level Requirement - if not fulfilled, gray it out - else enable Buy Button
		int buildingLevel = BuildingManager.Instance.GetBuildingLevel(eBuildingType.BUFF_SHOP);
		
		// For example a requirement of 3 with the shop at level 2 locks the row; since
		// SetLevelLocked sets _isMaxLevel, the SetEnabled call that follows then does nothing.
		if(_levelRequirement > buildingLevel)
			SetLevelLocked();
		
		// Buff In-Use ?   (if true disable it)
		SetEnabled(!_inUse);
	}
	
	private void OnBuffManagerBuffStateChanged(BuffID a, bool b, bool f)
	{
		// Unity's overloaded == makes this true for a destroyed component; events for other buffs,
		// for DEFAULT, or with the third flag set are ignored.
		if ((this == null) || a != _buffID || (_buffID == BuffID.DEFAULT) || f)
		{
			return;
		}
		SetEnabled(!b); // enabled = !_inUse
	}
	
    /// <summary>
    /// If <see cref="SetLevelLocked()"/> is called, then the other instance methods are locked and they cannot change the UI sprite and text colors anymore
    /// </summary>
    private void SetLevelLocked()
    {
		_isMaxLevel = true;
		
        //disable buybutton
        if ((bool)_buttonScript)
        {
            _buttonScript.Disable();
        }

        //gray out
        if (_nameLabel)
        {
            _nameLabel.color = _grayOutColor;
        }
        if (_buffSprite)
        {
            _buffSprite.color = _grayOutColor;
        }
        if (_buffSpriteSmall)
        {
            _buffSpriteSmall.color = _grayOutColor;
        }
        if (_descriptionLabel)
        {
            _descriptionLabel.color = _grayOutColor;
        }
        if (_durationLabel)
        {
            _durationLabel.color = _grayOutColor;
        }
		if (_fillBar)
        {
            _fillBar.color = _grayOutColor;
        }
		if (_emptyBar)
        {
            _emptyBar.color = _grayOutColor;
        }
		if(_specularBar)
		{
			_specularBar.color = _grayOutColor;
		}
        if (_yieldAmountLabel)
        {
            _yieldAmountLabel.color = _grayOutColor;
        }
		
        //enable gray
        NGUITools.SetActive(_grayOutLayer, true);
		
		// The description becomes a next-level hint naming the required level and stays visible
		// while the duration bar is hidden.
		_descriptionLabel.text = Language.Get("NEXTLEVEL_Desc").Replace("%Level%", _levelRequirement.ToString());
		
		NGUITools.SetActive(_durationBar, false);
		NGUITools.SetActive(_descriptionLabel.gameObject, true);
    }
	
	public void SetEnabled(bool bActive)
	{
		if (_isMaxLevel)
		{
			return;
		}
		
        // Buybutton enabled/disabled - depending on buff in use
        if (_buttonScript)
        {
            _buttonScript.SetEnabled(bActive);
        }
		// The bar is switched on before the coroutine starts because updateDurationBar loops only
		// while the bar is active; hiding it also ends a running loop at its next tick.
		NGUITools.SetActive(_durationBar, !bActive);
		NGUITools.SetActive(_descriptionLabel.gameObject, bActive);
		
		// only update timer if buff is in use
		if (_durationRoutine != null)
			StopCoroutine(_durationRoutine);
		// Any earlier timer is stopped and cleared, so at most one refresh loop runs per row.
		_durationRoutine = null;
		if (!bActive)
		{
			_durationRoutine = updateDurationBar();
			StartCoroutine(_durationRoutine);
		}
	}
	#endregion
	
	IEnumerator updateDurationBar()
	{
		if(this == null || _buffID == BuffID.DEFAULT)
			yield break;
		
		TimeSpan timeToChange = new TimeSpan(0,0,0,0);
		TimeSpan completeTime = new TimeSpan(0,0,0,0);
		float currentDuration = 0f;
		float completeDuration = 0f;
		
		ActiveBuff buff = new ActiveBuff();
		buff.Init();
		
		if (BuffManager.Instance)
		{
			buff = BuffManager.Instance.GetActiveBuff(true, _buffID);
		}
		
		// early out if our buff doesnt live or has the wrong id
		if(buff.buff.rowingtype != _buffID)
			yield break;
		
		// Duration is read as hours: with 2 the full span is 7200 seconds, and 1800 seconds left
		// gives a slider value of 1 - 1800/7200 = 0.75.
		completeTime = new TimeSpan((int)buff.buff.duration,0,0);
		completeDuration = (float)completeTime.TotalSeconds;
		
		string timeString = Language.Get("ADDITIONALINFO5_Desc");
		
		while(_durationBar.activeSelf)
		{
			// Remaining time is measured against server time; once it is past, Max clamps it to
			// zero so the slider stays at 1.
			timeToChange = buff.expirationTime.Subtract(NetworkManager.GetServerTime());
			if(_durationBarSlider)
			{
				currentDuration = (float)timeToChange.TotalSeconds;
				
				_durationBarSlider.value = Mathf.Clamp01(1-Mathf.Max(currentDuration,0)/completeDuration);
			}
			
			//time string update
			if(_durationLabel)
			{
				_durationLabel.text = timeString.Replace("%Time%", ToolKit.GetTimeAsString(timeToChange));
			}
				
			// The cached WaitForSeconds is reused, so each pass waits one second without creating
			// a new wait object.
			yield return _timerDelay;
		}
	}

}
