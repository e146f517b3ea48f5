/*
 * Turns the raid's finish button into a two-step confirmation. The first click relabels it as a
 * retreat button. The second click retreats the squad, marks the raid abandoned, records a replay
 * event and greys the button out. _isReallyRetreating holds which step is armed: Start resets it
 * to the finish state, and AndroidBack toggles it.
 */
using UnityEngine;

public class FinishRaid : MonoBehaviour
{
	private bool _isReallyRetreating;
	public GameObject RetreatLabel;
	public BoxCollider _boxCollider;
	private UILabel _label;
	private UISprite _sprite;

	private void Start()
	{
		if (GetComponent<Collider>() != null)
			GetComponent<Collider>().enabled = true;
		_label = GetComponentInChildren<UILabel>();
		_sprite = GetComponentInChildren<UISprite>();

		setRaidFinishMode();
	}

	public void OnClick()
	{
		// While either consumable tutorial is running, clicks are ignored entirely, so neither
		// step can begin.
		TutorialsManager.Tutorial t = TutorialsManager.Instance.GetCurrentRunningTutorial();
		if (t == TutorialsManager.Tutorial.BombardmentConsumable || t == TutorialsManager.Tutorial.Sea4Consumable)
			return;

		if (!_isReallyRetreating)
		{
			setReallyRetreatMode();
			return;
		}

		// Resetting the flag does not re-arm the button, because the collider is disabled here and
		// in showRetreatButton.
		_isReallyRetreating = false;

		showRetreatButton();

		if (_boxCollider == null)
			_boxCollider = GetComponent<BoxCollider>();
		if (_boxCollider != null)
			_boxCollider.enabled = false;
		if (_label)
			_label.color = Color.gray;
		if (_sprite)
			_sprite.color = Color.gray;
	}

	private void showRetreatButton()
	{
		if (GetComponent<Collider>() != null)
			GetComponent<Collider>().enabled = false;
		if (RetreatLabel != null)
			NGUITools.SetActive(RetreatLabel, true);
		HUDElement.ShowElement(eHUDElement.RETREAT_LABEL);
		// Until TheGreatEscape is complete, only the label and HUD change. The squad retreat,
		// replay event and abandon flag are skipped, yet OnClick still greys the button.
		if (TutorialsManager.Instance != null && !TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.TheGreatEscape))
			return;
		if (SquadManager.Instance)
			SquadManager.Instance.Retreat();
		if (ReplayManager.Instance.IsRecording())
			ReplayManager.Instance.AddEvent(new RetreatEvent());
		if (RaidManager.Instance)
			RaidManager.Instance.SetAbandoned(true);
	}

	public void AndroidBack()
	{
		if (_isReallyRetreating)
			setRaidFinishMode();
		else
			setReallyRetreatMode();
	}

	private void setRaidFinishMode()
	{
		_isReallyRetreating = false;
		if (_label)
			_label.text = Language.Get("BTN_FINISH_RAID");
		if (_sprite)
			_sprite.spriteName = "btnCombatFinishRaid";
	}

	private void setReallyRetreatMode()
	{
		_isReallyRetreating = true;

		if (_label)
			_label.text = Language.Get("BTN_RETREAT");
		if (_sprite)
			_sprite.spriteName = "btnCombatRetreat";
	}
}
