/*
 * Holds references for one unit type's entry in the training panel and has no logic of its own.
 */
using UnityEngine;

public class UnitTrainingPanel : MonoBehaviour {
	
	public BuildingBarracksPanel ParentPanel;
	public UnitTypes UnitType;
	public UnitStat		UnitStats;
	public UILabel		UnitName;
	public UISprite		UnitSprite;
	public UILabel		Price;
	public UISprite		Currency;
	public UILabel		Amount;
	public UISprite		Background;
	public UISprite		ButtonBackground;
	public UILabel		Info;
	public HireButton	TrainButton;
	
	/// <summary>
	/// The array length is whatever the inspector assigns; nothing here checks it.
	/// </summary>
	public BarracksStatsBar[] StatBars;
	
}
