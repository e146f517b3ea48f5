/*
 * Drives one daily mission card in the missions panel. Tapping a hidden card reveals it: a tap
 * sound and a rarity-based particle effect play, the press animation runs, and the mission is
 * marked visible and modified and saved through DailyMissionManager. Each frame, Update polls the
 * manager's shared swap and collect flags, refreshes the daily tab and clears the flag it handled.
 * A card with no mission counts down to the next expected card, requests one when it is due, and
 * shows a loading indicator until the manager reports it loaded.
 */
using System;
using UnityEngine;

public class DailyMissionItem : MonoBehaviour
{
	public enum Animations
	{
		Daily_Missions_Card_Press,
		Daily_Missions_Tap_Me_Card_Idle,
		Daily_Missions_Reward_Card_Idle,
		Daily_Missions_Swap_Card_Idle,
		Daily_Missions_Empty_Card_Idle,
		Daily_Missions_Hidden_Card_Idle,
		Daily_Missions_Swap_Mission,
		Daily_Missions_Swap_Cancel_Press,
		Daily_Missions_Swap_Mission_Press,
		Daily_Missions_Collect_Reward,
		Daily_Missions_Swap_Card_Collect_Idle,
		Daily_Missions_Reward_Card_Idle_No_Swap,
		NONE
	}

	public GameObject _visible;

	public GameObject _hidden;

	public GameObject _swap;

	public GameObject _rewardCommon;

	public GameObject _rewardUncommon;

	public GameObject _rewardRare;

	public GameObject _rewardEpic;

	public GameObject _collectButton;

	public GameObject _showMeHowButton;

	public GameObject _swapButton;

	public GameObject _cancelButton;

	public GameObject _loadingRudder;

	public UILabel _hiddenLabel;

	public UILabel _title;

	public UILabel _description;

	public UILabel _rewardCommonLabel;

	public UILabel _rewardUncommonLabel;

	public UILabel _rewardRareLabel;

	public UILabel _rewardEpicLabel;

	public UILabel _progress;

	public UILabel _rarity;

	public UILabel _swapCost;

	public UISlider _slider;

	public MissionsPanel _parent;

	public BaseDailyMission _mission;

	public Animator _animator;

	public Animations _animation = Animations.NONE;

	/// <summary>
	/// Only acts when a mission is assigned and still hidden, so clicks on revealed cards do
	/// nothing here.
	/// </summary>
	private void OnClick()
	{
		if (!(_mission == null))
		{
			if (!_mission.DailyMissionVisible)
			{
				RevealMission();
			}
		}
	}

	private void Update()
	{
		if (!(_parent == null))
		{
			DailyMissionManager instance = DailyMissionManager.Instance;
			if (!(instance == null))
			{
				// Swapped is checked before collected, so if both are set only the swapped flag is
				// cleared this frame and the collected flag is handled on a later frame.
				if (instance._missionSwapped)
				{
					_parent.Refresh(MissionsPanel.TabOptions.DAILY_MISSION);
					instance._missionSwapped = false;
				}
				else if (instance._missionCollected)
				{
					_parent.Refresh(MissionsPanel.TabOptions.DAILY_MISSION);
					instance._missionCollected = false;
				}
				else if (_mission == null)
				{
					// Time left until the next card is due, measured against NetworkManager.GetServerTime();
					// zero or less means a new mission should be requested now.
					TimeSpan timeSpan = instance.NextTimeCardExpected - NetworkManager.GetServerTime();
					// For example, a card due at 12:00 with server time 12:00:05 gives a negative
					// span, which is clamped to zero and treated as due.
					if (timeSpan <= TimeSpan.Zero)
					{
						timeSpan = TimeSpan.Zero;
						// LoadingNewMission stops a new request from being sent every frame while
						// one is pending, and the spinner replaces the countdown label in the
						// meantime.
						if (!instance.LoadingNewMission)
						{
							instance.RequestNewDailyMission();
							if ((bool)_loadingRudder && !_loadingRudder.activeSelf)
							{
								_loadingRudder.SetActive(value: true);
							}
							if ((bool)_hiddenLabel && _hiddenLabel.cachedGameObject.activeSelf)
							{
								_hiddenLabel.cachedGameObject.SetActive(value: false);
							}
						}
					}
					else if (instance.LoadingNewMission && DailyMissionManager.Instance.NewMissionLoaded)
					{
						// The loading flag is cleared before the refresh so that this branch runs
						// only once per loaded mission.
						DailyMissionManager.Instance.LoadingNewMission = false;
						_parent.Refresh(MissionsPanel.TabOptions.DAILY_MISSION);
						if ((bool)_loadingRudder && _loadingRudder.activeSelf)
						{
							_loadingRudder.SetActive(value: false);
						}
						if ((bool)_hiddenLabel && !_hiddenLabel.cachedGameObject.activeSelf)
						{
							_hiddenLabel.cachedGameObject.SetActive(value: true);
						}
					}
					else
					{
						if ((bool)_loadingRudder && _loadingRudder.activeSelf)
						{
							_loadingRudder.SetActive(value: false);
						}
						if ((bool)_hiddenLabel)
						{
							// Hours come from the remaining span, but minutes come from the server
							// clock. With 2h 10m left at server minute 50, it shows 2 and 10 (60 -
							// 50). At minute 0 it shows 60.
							_hiddenLabel.text = Language.Get("DAILY_MISSION_COUNTDOWN", "Missions").Replace("{HH}", timeSpan.Hours.ToString()).Replace("{MM}", (60 - NetworkManager.GetServerTime().Minute).ToString());
							if (!_hiddenLabel.cachedGameObject.activeSelf)
							{
								_hiddenLabel.gameObject.SetActive(value: true);
							}
						}
					}
				}
			}
		}
	}

	private void RevealMission()
	{
		// The new empty object sits under the hidden card and holds a UIPlaySound; the same clip
		// is also played right away through NGUITools.
		GameObject gameObject = new GameObject();
		gameObject.transform.parent = _hidden.transform;
		UIPlaySound uIPlaySound = gameObject.AddComponent<UIPlaySound>();
		uIPlaySound.audioClip = UnityEngine.Object.Instantiate(Resources.Load("Sounds/Missions/Daily_Missions_Mission_Tap_Card")) as AudioClip;
		NGUITools.PlaySound(uIPlaySound.audioClip);
		GameObject gameObject2 = null;
		// Only UNCOMMON, RARE and EPIC load an effect. Any other rarity leaves gameObject2 null,
		// and the placement step is skipped.
		switch (_mission.Rarity._rarity)
		{
		case BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.UNCOMMON:
			gameObject2 = (UnityEngine.Object.Instantiate(Resources.Load("Particles/Missions/Daily_Missions_Mission_Tap_Reward_Uncommon_Hidden_Mission")) as GameObject);
			break;
		case BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.RARE:
			gameObject2 = (UnityEngine.Object.Instantiate(Resources.Load("Particles/Missions/Daily_Missions_Mission_Tap_Reward_Rare_Hidden_Mission")) as GameObject);
			break;
		case BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.EPIC:
			gameObject2 = (UnityEngine.Object.Instantiate(Resources.Load("Particles/Missions/Daily_Missions_Mission_Tap_Reward_Epic_Hidden_Mission")) as GameObject);
			break;
		}
		if (gameObject2 != null)
		{
			// The effect is parented to this card, placed 100 units above its origin and scaled 50
			// times on each axis.
			gameObject2.transform.parent = base.transform;
			gameObject2.transform.localPosition = new Vector3(0f, 100f, 0f);
			gameObject2.transform.localScale = new Vector3(50f, 50f, 50f);
		}
		_animator.Play(Animations.Daily_Missions_Card_Press.ToString());
		// The flags are set before SaveData so the saved state includes the reveal, and
		// CheckDailyMissions runs after saving.
		_mission.DailyMissionVisible = true;
		_mission.DailyMissionModified = true;
		DailyMissionManager.Instance.SaveData();
		DailyMissionManager.Instance.CheckDailyMissions();
		// A mission that is already completed triggers an immediate refresh of the daily tab.
		if (!(_parent == null) && _mission.DailyMissionCompleted)
		{
			_parent.Refresh(MissionsPanel.TabOptions.DAILY_MISSION);
		}
	}
}
