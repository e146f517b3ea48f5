/*
 * Runs the tutorial-complete chest window: Start shows the closed chest with particles, and clicks
 * on the window take it from closed to opened to collected. The first click unlocks and opens the
 * chest and shows the rewards five seconds later. A later click, once the rewards show, requests
 * the tutorial reward from the server. The reply grants gold, tops up gold and rum, adds units and
 * destroys the window. Destroying the window also completes and removes the tutorial progress
 * object held by TutorialsManager.
 */
using UnityEngine;

public class TutorialCompleteWindow : MonoBehaviour
{
	public GameObject tutorialCompleteParticleAnchor;
	public Transform lockTransform;
	public Transform glowTransform;
	public Transform lidTransform;
	public Transform chestTransform;
	public GameObject chest;
	public GameObject rewards;
	private GameObject parentPanel;
	public Animator _chestAnimator;
	public Animator _idleAnimator;
	private TutorialProgressReward tpr;
	private GameObject lockInstance;
	private GameObject chestGlow;
	private GameObject tutorialCompleteParticleEffect;
	private bool bounceback;	
	
	private void OnDestroy()
	{
		if(parentPanel)
		{
			// Removes the handler from the same object that Start subscribed.
			UIEventListener.Get(parentPanel).onClick -= OnOpenChest;
		}
		parentPanel = null;
		
		if(_chestAnimator)
		{
			Destroy(_chestAnimator);
		}
		
		//our TutorialProgressObject has one more thing to do before it can be destroyed
		TutorialsManager.Instance.progress.Complete();
		Destroy(TutorialsManager.Instance.progress.gameObject);
		TutorialsManager.Instance.progress = null;
	}
	
	private void Start()
	{
		chest.SetActive(true);
		rewards.SetActive(false);
		
		parentPanel = gameObject;
		UIEventListener.Get(parentPanel).onClick += OnOpenChest;

		// The idle animation stays off until ShowChest enables it half a second later.
		_idleAnimator.enabled = false;
		_chestAnimator.enabled = true;

		tutorialCompleteParticleEffect = Instantiate(Resources.Load("TutorialCompleteParticles")) as GameObject;
		if(tutorialCompleteParticleEffect && tutorialCompleteParticleAnchor)
		{
			tutorialCompleteParticleEffect.transform.parent = tutorialCompleteParticleAnchor.transform;
			tutorialCompleteParticleEffect.transform.localPosition = Vector3.zero;
		}
		
		Invoke("ShowChest", 0.5f);
	}
	
	private void OnOpenChest(GameObject go)
	{
		// bounceback separates the first click, which opens the chest, from later clicks, which
		// collect.
		if(!bounceback)
		{
			//remove the lock
			if(lockInstance)
			{
				Destroy(lockInstance);
			}
			EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(902, "tutorial", "complete"));
			GameObject go1 = (GameObject)Instantiate(Resources.Load("TutorialOpenChestStars"));
			go1.transform.parent = lockTransform;
			go1.transform.localPosition = Vector3.zero;

			AudioManager.sharedInstance.playSfx("sfx_popup_complete");

			bounceback = true;

			_chestAnimator.SetBool("Open",true);
			Invoke("OpenChest", 1f);
			// Clicks before the rewards appear at five seconds reach the else branch and do
			// nothing.
			Invoke("ShowRewards", 5f);
		}
		else
		{
			if(rewards.activeSelf)
			{
				//removed parent panel onclick event so we cant lock player from being able to click
				if (parentPanel) {
					// Unsubscribed before sending, so further clicks cannot send the request
					// again.
					UIEventListener.Get(parentPanel).onClick -= OnOpenChest;
				}
				NetworkManager.Instance.Send_Request(new CollectReward("reward_type=tutorial", OnCollectReward, true));
			}
		}
	}
	
	private void ShowChest()
	{
		//background glow
		GameObject go = (GameObject)Instantiate(Resources.Load("TutorialChestGlow"));
		if(go && chestTransform)
		{
			go.transform.parent = chestTransform;
			go.transform.localPosition = Vector3.zero;
		}
				
		chestGlow = (GameObject)Instantiate(Resources.Load("TutorialIdleChestGlow"));
		if(chestGlow && glowTransform)
		{
			chestGlow.transform.parent = glowTransform;
			chestGlow.transform.localPosition = Vector3.zero;
		}
		
		chest.SetActive(true);
		
		//chest lock
		lockInstance = (GameObject)Instantiate(Resources.Load("TutorialIdleChestLock"));
		if(lockInstance && lockTransform)
		{
			lockInstance.transform.parent = lockTransform;
			lockInstance.transform.localPosition = Vector3.zero;
		}
		
		_idleAnimator.enabled = true;
		
		AudioManager.sharedInstance.playSfx("sfx_voyage_load_chest");
	}
	
	private void OpenChest()
	{
		//remove idle glow
		chestGlow.SetActive(false);
		// chestGlow is created by ShowChest at 0.5 seconds after Start, which comes before this
		// call, one second after the first click.
		Destroy(chestGlow);

		GameObject newTop = (GameObject)Instantiate(Resources.Load("TutorialChestTop"));
		if(newTop && lidTransform)
		{
			newTop.transform.parent = lidTransform;
			newTop.transform.localPosition = Vector3.zero;
		}
	}
	
	private void OnCollectReward(string data)
	{
        JSONObject json = new JSONObject(data);
		
		// 15 gold is used when the reply has no "gold" field; the numeric value is cast to int.
		int goldReward = 15;
		if(json.HasField("gold"))
		{
			goldReward = (int)json["gold"].n;
		}	
		GameManager.Instance.SetGold(GameManager.Instance.GetTotalGold() + goldReward);
		
		// tpr is set through SetReward, which must be called before the reward is collected.
		tpr.AddRewardCollected();
		
		int gold = GameManager.Instance.GetTotalGold();
		int numGoldChanged = BuildingManager.Instance.GetGoldStorageSpace();

		// Gold below the storage space is raised to exactly that space: with 120 gold and 500
		// space, ChangeGold gets 380.
		if(gold - numGoldChanged < 0)
		{
			GameManager.Instance.ChangeGold(numGoldChanged - gold, true);
		}

		int rum = GameManager.Instance.GetTotalRum();
		int numRumChanged = BuildingManager.Instance.GetRumStorageSpace();

		if(rum - numRumChanged < 0)
		{
			GameManager.Instance.ChangeRum(numRumChanged - rum, true);
		}

		UnitManager.Instance.CheatUnit(UnitTypes.SCALLYWAG, 10, true);

		// The window is removed one second later, while the close animation set below starts at
		// once.
		Destroy(gameObject, 1f);
		
		Destroy(tutorialCompleteParticleEffect);
		
		// Play close chest animation
		_chestAnimator.SetBool("Close",true);
	}
	
	public void SetReward(TutorialProgressReward tpr)
	{
		this.tpr = tpr;
	}
	
	private void ShowRewards()
	{
		chest.SetActive(false);
		rewards.SetActive(true);
	}
}
