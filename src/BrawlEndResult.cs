/*
 * Shows the end-of-brawl summary and hands out its trophies. Start fills the labels from
 * GameManager's brawl fields when the panel appears. Collect sends a finish request whose
 * callback, DoCelebration, plays a burst effect, adds the collected trophies to the total, resets
 * the brawl session and hides the brawl indicator.
 */
using UnityEngine;
using P31RestKit;

public class BrawlEndResult : MonoBehaviour{

	public ShowLeaguePanel panel;
	public UILabel header;
	public UILabel message;
	public UILabel tierLabel;
	public UISprite[] trophyLeft;
	public UISprite[] trophyRight;
	public UILabel rank;
	public UILabel rewardAmount;
	
	void Start ()
	{
		header.text = Language.Get("BRAWL_COMPLETED_HEADER");
		
		// The outcome compares the two classes: a higher player class wins in green, a lower one
		// loses in red, and equal classes are a draw in white.
		if( GameManager.Instance.brawlPlayerClasses > GameManager.Instance.brawlOpponentClasses )
		{
			message.text = Language.Get("BRAWL_COMPLETED_PLAYER_WINS");
			message.color = Color.green;
		}
		else if ( GameManager.Instance.brawlPlayerClasses < GameManager.Instance.brawlOpponentClasses )
		{	
			message.text = Language.Get("BRAWL_COMPLETED_OPPONENT_WINS");
			message.color = Color.red;
		}
		else
		{
			message.text = Language.Get("BRAWL_COMPLETED_DRAW");
			message.color = Color.white;
		}
		
		// The class is zero-based, so class 0 reads the "Tier1" text; the ranking on the next line
		// is shown one-based in the same way.
		tierLabel.text = Language.Get( "Tier" + ( GameManager.Instance.brawlPlayerClasses + 1 ) );
		rank.text = Language.Get( "BRAWL_COMPLETED_RANKING" ).Replace("[NUMBER]", (GameManager.Instance.brawlCurrentRanking + 1).ToString() );
		rewardAmount.text = "+ " + GameManager.Instance.brawlTrophiesCollected.ToString();
			
		// Only the trophy sprite whose index matches the player's class stays active; trophyRight
		// is indexed up to trophyLeft's length, so it needs at least as many entries.
		for( int i =0; i < trophyLeft.Length; i++)
		{
			NGUITools.SetActive( trophyLeft[i].gameObject , GameManager.Instance.brawlPlayerClasses == i);
			NGUITools.SetActive( trophyRight[i].gameObject , GameManager.Instance.brawlPlayerClasses == i);
		}
	}
	
	public void Collect()
	{
		NetworkManager.Instance.Send_Request( new BrawlFinishedRequest( DoCelebration , null , false ) );
	}
		
	void DoCelebration( string result )
	{
		// Unity's overloaded equality makes a destroyed panel compare equal to null, so a reply
		// that arrives late does nothing.
		if(this == null )
			return;
		
		if( rewardAmount != null )
		{
			UnityEngine.Object effect = Resources.Load("Brawl/TrophieBigBurst");
			if( effect )
			{
				Vector3 textPos = rewardAmount.cachedTransform.position;
			
				GameObject go = Instantiate(effect , textPos , Quaternion.identity) as GameObject;
				if(go != null)
				{
					// The effect is hung on the label's grandparent when there is one, then put
					// back at the label's world position and removed after four seconds.
					if( rewardAmount.cachedTransform.parent && rewardAmount.cachedTransform.parent.parent)
						go.transform.parent= rewardAmount.cachedTransform.parent.parent;
					go.transform.position = textPos;
					go.transform.localScale =Vector3.one;
					Destroy( go , 4.0f);
				}
			}
		}
		
		AudioManager.sharedInstance.PlaySound( "coin_spawn" , false );
		GameManager.Instance.trophies += GameManager.Instance.brawlTrophiesCollected;
		GameManager.Instance.SetBrawlSessionPlayed ( 0 );
		
		if( panel )
			panel.ShowBrawl();
		
		GUIManager.Instance.HideBrawlIndicator();
	}
}
