/*
 * Forwards a click on a talent slot to the scene's LeaderTalents, which shows that category and
 * talent. The transform and gameObject are cached by hiding the inherited members and filling them
 * on first read. A NULL talent in the ACTIVE1, ACTIVE2, PASSIVE1 or PASSIVE2 slots does nothing,
 * as does a disabled slot; a NULL talent in any other category still goes through.
 */
using UnityEngine;

public class SelectLeaderTalent : MonoBehaviour
{
	private new Transform transform;
	private new GameObject gameObject;
	public LeaderTalents.LeaderTalentGroup talentCategory;
	public TalentTypes talent;
	public bool disabled;
	private LeaderTalents leaderTalents;
	
	public Transform cachedTransform{
		get{
			if(!transform){
				transform = base.transform;
			}
			return transform;
		}
	}
	
	public GameObject cachedGameObject{
		get{
			if(!gameObject){
				gameObject = base.gameObject;
			}
			return gameObject;
		}
	}

	void Awake ()
	{
		leaderTalents = (LeaderTalents)FindObjectOfType(typeof(LeaderTalents));
	}
	
	void OnClick()
	{
		if (talent == TalentTypes.NULL)
		{
			if(talentCategory == LeaderTalents.LeaderTalentGroup.ACTIVE1 ||
				talentCategory == LeaderTalents.LeaderTalentGroup.ACTIVE2 ||
				talentCategory == LeaderTalents.LeaderTalentGroup.PASSIVE1 ||
				talentCategory == LeaderTalents.LeaderTalentGroup.PASSIVE2)
			return;
		}
		
		if (disabled) return;
		
		leaderTalents.ShowTalent(talentCategory, talent);
	}
}
