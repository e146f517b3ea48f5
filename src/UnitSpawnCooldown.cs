/*
 * Empties its timer sprite on start, if one is assigned.
 */
using UnityEngine;

public class UnitSpawnCooldown : MonoBehaviour {
	public UISprite TimerSprite;
	public UnitTypes unitType;
	
	void Start(){
		if(TimerSprite != null){
			TimerSprite.fillAmount = 0;	
		}
	}
	
}
