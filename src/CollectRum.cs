/*
 * A world-space rum pickup that hovers and spins over a distillery and is collected by touch.
 * Start removes this component on hostile levels, and otherwise lifts the object above its
 * collider and enlarges it. Awake subscribes to the touch release and OnDestroy unsubscribes. On
 * release with room in storage, it adds the distillery's rum, starts HideSelf, plays sound and
 * particles, shows a floating amount and bumps the mission stats. When storage is full, it shows a
 * message instead. HideSelf moves the object toward the top of the screen, spawns particles and
 * destroys the whole GameObject.
 */
using System.Collections;
using UnityEngine;

// will move on click, then destroy itself
public class CollectRum : TouchableObject
{
	private BuildingDistillery	ownerBuilding;
	public BuildingDistillery	OwnerBuilding
	{
		get { return ownerBuilding; }
		set { ownerBuilding = value; }
	}
	public GameObject			particleResource;
	
	public override void Start()
	{
		if (GameManager.Instance.CurrentLevel.IsHostile())
		{
			// Destroys only this component, not the GameObject, and returns before base.Start and
			// the lift and scale below.
			Destroy(this);
			return;
		} 
		
		base.Start();
		if (gameObject != null)
		{ 
			Vector3 p = gameObject.transform.position;
			// Lifted by 2 units plus the collider's height, then scaled up 1.5 times.
			p.y += 2f + gameObject.GetComponent<Collider>().bounds.size.y;
			gameObject.transform.position = p;
			gameObject.transform.localScale *= 1.5f;
		}
	}
	
	void Update()
	{
		if (gameObject != null)
		{
			// spin rum image
			gameObject.transform.Rotate(0, 90 * Time.deltaTime, 0);
		}
	}
	
	
	void Awake()
	{
		SubscribeTouchEvents();
	}
	
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		UnsubscribeTouchEvents();
	}
	
	
	//*******************************************TOUCH************************************/
	void SubscribeTouchEvents()
	{
		onRelease += OnTouchableReleased;
	}
	
	
	void UnsubscribeTouchEvents()
	{
		onRelease -= OnTouchableReleased;
	}	
	
	void OnTouchableReleased(TouchableObject item)
	{	
		if (ownerBuilding != null && gameObject != null)
		{ 
			// Storage is checked before RequestCollect, so the distillery keeps its rum when
			// storage is full.
			if (!BuildingManager.Instance.AreRumStoragesFull())
			{
				int reward = GameManager.Instance.AddRum(ownerBuilding.RequestCollect(), false);
				StartCoroutine(HideSelf());
				AudioManager.sharedInstance.PlaySound (Consts.AUDIO_REWARD_GOT, false);
				
				if (particleResource)
				{
					Vector3 pos = gameObject.transform.position;
					GameObject go = Instantiate(particleResource, pos, Quaternion.identity) as GameObject;  
					
					if (go != null && go)
					{ 
						Destroy(go, 2);	  
						
						Vector3 goPos = pos;
						goPos.y += 1f;
					}
				}
				
				
				// show floating texts
				if (reward > 0)
				{
					// Uses the same center-origin, 1536-unit-high conversion as
					// CollectResource.ShowCollectMessage.
					Vector2 screenPos = UICamera.lastTouchPosition;
					
					float worldScreenHeight = Screen.height;
					float worldScreenWidth = Screen.width;
					float scaleFactor = 1536f/worldScreenHeight;
					
					if(screenPos.y < worldScreenHeight * 0.5f)
					{
						screenPos.y = -(worldScreenHeight * 0.5f - screenPos.y);
					}
					else if(screenPos.y > worldScreenHeight * 0.5f)
					{
						screenPos.y = screenPos.y - worldScreenHeight * 0.5f;
					}
					
					if(screenPos.x < worldScreenWidth * 0.5f)
					{
						screenPos.x = -(worldScreenWidth * 0.5f - screenPos.x);
					}
					else if(screenPos.x > worldScreenWidth * 0.5f)
					{
						screenPos.x = screenPos.x - worldScreenWidth * 0.5f;
					}
					
					screenPos.y = screenPos.y * scaleFactor;
					screenPos.x = screenPos.x * scaleFactor;
					
					GUIManager.Instance.ShowCollectMessage(reward, Consts.UI_ICON_RUM, screenPos, new Color(0.917647066f,0.396078438f,0.0392156877f), "", true);
					MissionManager.Instance.IncStat(MissionManager.StatsTypes.RUM_COLLECTED, reward);   
					DailyMissionManager.Instance.IncStat(DailyMissionManager.StatsTypes.RUM_COLLECTED, reward);
				}
			}
			else
			{
				// send a message box max rum reached
				float screenPosY = 0;
				
				float worldScreenHeight = Screen.height;
				float scaleFactor = 1536f/worldScreenHeight;
				
				if(UICamera.lastTouchPosition.y < worldScreenHeight * 0.5f)
				{
					screenPosY = -(worldScreenHeight * 0.5f - UICamera.lastTouchPosition.y);
				}
				else if(UICamera.lastTouchPosition.y > worldScreenHeight * 0.5f)
				{
					screenPosY = UICamera.lastTouchPosition.y - worldScreenHeight * 0.5f;
				}
				
				screenPosY = screenPosY * scaleFactor;
				
				string title = Language.Get(Consts.UI_MESSAGE_RUM_STORAGE_FULL);
				GUIManager.Instance.ShowImportantMessage(ref title);
			}
		}
	}
	
	private Vector3 Vec3Lerp(Vector3 from, Vector3 to, float clampedAmount)
	{
		// Mathf.Lerp clamps each component's factor to 0..1, so an overshooting amount lands
		// exactly on the target.
		return new Vector3(Mathf.Lerp(from.x, to.x, clampedAmount), Mathf.Lerp(from.y, to.y, clampedAmount), Mathf.Lerp(from.z, to.z, clampedAmount));
	}
	
	
	/// <summary>
	/// Movement animation from screen to trap then self destroy
	/// </summary>
	IEnumerator HideSelf()
	{
		bool isDone = false;
		
		// set up portal locations
		Vector3 fromPortalPosition = Camera.main.WorldToScreenPoint(transform.position);
		// The target is a screen point near the top edge, 32 pixels down, with x from the aspect
		// ratio and a depth of 8 units from the camera.
		Vector3 toPortalPosition = new Vector3(Camera.main.aspect * 400f, Camera.main.pixelHeight - 32, 8);
		
		// set up a simple animation
		float totalTime = 0.35f;
		float curTime = 1f;
		// Each step removes 0.02 / 0.35, about 0.057, from curTime every 0.02 s. After 18 steps
		// the factor is about 1.03, which is clamped to 1, so the object reaches the target and
		// the loop ends in about 0.36 s at most.
		float inc = 0.02f;
		Vector3 onScreenPos = Vector3.zero;
		
		// animate
		while (!isDone)
		{
			// update time
			curTime -= inc / totalTime;
			
			// get on screen position
			onScreenPos = Camera.main.WorldToScreenPoint(transform.position);
			
			// change its Lerp from 'from' to 'to'
			onScreenPos = Vec3Lerp(fromPortalPosition, toPortalPosition, 1 - curTime);
			
			// update the position
			transform.position = Camera.main.ScreenToWorldPoint(onScreenPos);
			
			// test if it's arrived
			if(Vector3.Distance(toPortalPosition, onScreenPos) < 1)
			{
				// The loop ends once the interpolated point is within one pixel of the target.
				isDone = true;
			}
			
			yield return new WaitForSeconds(inc);
		}
		
		// display particles at the current position
		if(particleResource)
		{
			// Particles spawn at the final position and are removed after 2 seconds.
			Vector3 position = gameObject.transform.position;
			
			GameObject go = Instantiate(particleResource, position, Quaternion.identity) as GameObject;  
			
			if (go != null && go)
			{ 
				Destroy(go, 2);	 
			}
		}
		
		// destroy itself
		Destroy(gameObject);
	}
}
