/*
 * Special-attack state: Enter plays the special attack on det, or logs a warning without det.
 * Execute and Exit are empty, so nothing in this state leaves it.
 */
using UnityEngine;

[System.Serializable]
public class StateSpecialAttack : FSMState<SquadMemberAI, SquadMemberAI.States>
{

	public override SquadMemberAI.States StateID{
		get
		{
			return SquadMemberAI.States.SpecialAttack;
		}
	}

	public override void Enter(){
        if(!det)
        {
            Debug.LogWarning("No FSM");
            return;
        }

        det.PlaySpecialAttack();
	}
	
	public override void Execute(float a){
	}

    public override void Exit()
    {
    }
}
