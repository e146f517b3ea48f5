/*
 * Drives a level-up popup: on start it plays an intro animation, listens for clicks on its own
 * object, finds two child objects by name and schedules an automatic close after five seconds. The
 * first click or the timer runs HandleClicked, which unsubscribes, removes the
 * AwesomeGUIAnimations component, plays the outro and activates the chest and mailbox children.
 * Callers fill in the labels through the setter methods.
 */
using UnityEngine;

public class LevelUpWindow : MonoBehaviour
{
	public UILabel m_TitleLabel = null;
	public UILabel m_LevelLabel = null;	
	
	public UILabel m_GoldLabel = null;
	
	public UILabel m_SkullLabel = null;
	public UILabel m_RumLabel = null;
	
	private GameObject m_TreasureChest = null;
	private GameObject m_Mailbox = null;
	
	private GameObject m_ClickReceiver = null;
	
	private Animator m_Animator = null;
	
	private AwesomeGUIAnimations m_EbayAnimation = null;
	
	/// <summary>
	/// Unsubscribes only if HandleClicked has not already cleared the receiver, then reports the
	/// level-up to UniRateListener when one exists.
	/// </summary>
	void OnDestroy () {
		// may have been already destroyed
		if (m_ClickReceiver)
			UIEventListener.Get(m_ClickReceiver).onClick -= HandleClicked;
			
		if ( UniRateListener.instance != null )
			UniRateListener.instance.LevelUp();    
	}

	// Use this for initialization
	void Start () {
		m_Animator = GetComponent<Animator>();
		if ( m_Animator != null ) {
			m_Animator.Play("LevelUpIntro");
		}
		
		m_ClickReceiver = this.gameObject;
		UIEventListener.Get(m_ClickReceiver).onClick += HandleClicked;
		
		m_EbayAnimation = GetComponent<AwesomeGUIAnimations>();
				
		Transform chestTransform = transform.FindChild("ch_ekko_collectable_treasurechest_stylized_01");
		m_TreasureChest = (chestTransform != null) ? chestTransform.gameObject : null;
		
		Transform mailboxTransform = transform.FindChild("interface_pickup_mailbox_stylized_01");
		m_Mailbox = (mailboxTransform != null) ? mailboxTransform.gameObject : null;
		
		// Calls HandleClicked with a null sender after five seconds, so the window advances even
		// without a click.
		Invoke ("OpenTheChestForMe", 5);
	}
	
	void OpenTheChestForMe()
	{
		HandleClicked(null);
	}

	void HandleClicked (GameObject game_obj) {
		// A null receiver means an earlier call already unsubscribed, so repeat calls skip this
		// step.
		if ( m_ClickReceiver )
			UIEventListener.Get(m_ClickReceiver).onClick -= HandleClicked;
		
		m_ClickReceiver = null;
		
		if ( m_EbayAnimation )
			GameObject.Destroy(m_EbayAnimation);
		
		if ( m_Animator != null ) {
			m_Animator.Play("LevelUpOutro");
		}
		
		if ( m_TreasureChest ) {
			NGUITools.SetActive(m_TreasureChest, true);
		}
		
		if ( m_Mailbox ) {
			NGUITools.SetActive(m_Mailbox, true);
		}
	}
	
	public void SetTitleText(string str)
	{
		if ( m_TitleLabel != null )
			m_TitleLabel.text = str;
	}
	public void SetLevelText(string str)
	{
		if ( m_LevelLabel != null )
			m_LevelLabel.text = str;
	}	
	
	internal void HandleRewards (int gold, int rum, int skull) {
		if ( m_GoldLabel ) m_GoldLabel.text = gold.ToString();
		if ( m_SkullLabel ) m_SkullLabel.text = skull.ToString();
		if ( m_RumLabel ) m_RumLabel.text = rum.ToString();
	}
}
