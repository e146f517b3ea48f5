/*
 * Holds inspector-assigned references to a battle log row's buttons, survivor and leader objects,
 * labels and background sprite, with no behaviour of its own.
 */
using UnityEngine;

public class BattleLogItem : MonoBehaviour
{

	public GameObject _replayButton;
	public GameObject _attackButton;
	public GameObject _survivors;

	public GameObject _leader;
	public GameObject _leaderText;


	public UILabel _name;
	public UILabel _level;
	public UILabel _result;
	public UILabel _percentage;
	public UILabel _notoriety;
	public UILabel _goldAmount;
	public UILabel _rumAmount;
	public UILabel _attackTime;
	public UISprite _background;
}
