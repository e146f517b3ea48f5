/*
 * Idle state for air units that does nothing per update beyond checking that a unit is attached
 * and alive, and logs when it is left.
 */
using UnityEngine;
[System.Serializable]
public class AirUnitStateIdle : FSMState<SquadMemberAI, SquadMemberAI.States>
{    
	public override SquadMemberAI.States StateID 
	{	
		get 
		{ 
			return SquadMemberAI.States.Idle; 
		} 
	}
	public override void Enter() 
	{
        if (!det)
		{
			return;
		}
    }
    public override void Execute(float dt) 
	{

        if (!det)
        {
            Debug.LogError("No detours set.");
            return;
        }

        if (!det.isAlive)
        {
            return;
        }
    }
	public override void Exit() 
	{
        Debug.Log("AirUnitStateIdle.Exit");
	}
}
