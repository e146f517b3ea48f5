using UnityEngine;

/// <summary>
/// Touch & mouse input manager.
/// </summary>
public class TouchManager : MonoBehaviour 
{
	#region Static
	
	private static TouchManager instance;
	public static TouchManager Instance {
		get {
			return instance;
		}
	}
	
	#endregion
	
	/// Hold time.
	private float holdTime = 2.0f;
	
	/// When true, listens input.
	public bool isEnabled = true;
	
	/// <summary>
	/// Runs InternalAwake first so a duplicate manager destroys itself before anything else; the
	/// rest still runs on that doomed copy, because Destroy takes effect at the end of the frame.
	/// </summary>
	private void Awake() 
	{
		InternalAwake();
		
		Debug.Log("TouchManager " + name + " is created");
				
		mousePosOnPress = Vector3.zero;
		mousePosOnRelease = Vector3.zero;
		mousePosOnHeld = Vector3.zero;
		
		inputOutLineLayer = LayerMask.NameToLayer("UILayer");
		
		// Any camera move drops the current held object, so a drag that becomes a camera pan never
		// delivers OnRelease to what was pressed.
		onTouchMovesCamera += OnTouchMovesCameraListener;
		
		if(this.isDebug) Debug.Log(this + " is created.");
	}
	

	/// <summary>
	/// Keeps a single manager across scene loads: the first one becomes the instance and survives,
	/// and any later copy is destroyed.
	/// </summary>
	private void InternalAwake() 
	{
		if(instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		ToolKit.DontDestroyOnLoad(gameObject);
		instance = this;
	}
	
	/// <summary>
	/// Clears the static events so listeners from destroyed objects are not kept alive or called
	/// after this manager is gone.
	/// </summary>
	private void OnDestroy() 
	{
		if(instance != this) { onTouchMovesCamera -= OnTouchMovesCameraListener; return; }
		onPress 				= null;
		onRelease 				= null;
		onTouchMovesCamera 		= null;
	}
	
	private void OnTouchMovesCameraListener() 
	{
		heldObject 				= null;
	}
	
	#region Static Events
	
	/// OnPress event of TouchManager. This event will be fired when a collider is pressed.
	public static System.Action<GameObject> onPress;
	
	/// OnRelease event of TouchManager. This event will be fired when a collider is released.
	public static System.Action<GameObject> onRelease;
	
	/// OnTouchMovesCamera event of TouchManager. 
	public static System.Action onTouchMovesCamera;
	#endregion
	
	#region Public vars
	/// Debug mode.
	public bool isDebug = false;
	#endregion
	
	#region Private vars
	
	// Mouse held or not.
	private bool isPressed = false;
	
	// Mouse held time.
    private bool isHeld = false;
	
	private float heldTimer = 0.0f;
	

	
	// Mouse Vector on first press.
	private Vector3 mousePosOnPress;
	
	// Mouse Vector on release.
	private Vector3 mousePosOnRelease;
	
	// Mouse Vector when held.
	private Vector3 mousePosOnHeld;
	
	// Number of the layer used by the UI elements.
	private int inputOutLineLayer;
	
	// Our RayCast data.
	private RaycastHit rayCastHit;
	
	/// On release hit data for drag
	private RaycastHit rayCastHitOnRelease; 
	
	// Temp ray.
	private Ray ray;
	
	// Release ray.
	private Ray rayRelease;
	
	public bool loadingSreenIsOn = false;
	
	public GameObject heldObject = null;
	
	#region Communication with OtherInput
	public GameObject hitObject = null;
	public LayerMask Mask;
	#endregion
	#endregion
	#region Getters
	
	/// Decides the mouse is pressed or not.
	public bool IsPressed {
		get {
			return isPressed;
		}
	}
	
	/// Decides the mouse is held or not.
	public bool IsHeld {
		get {
			return isHeld;
		}
	}

	/// HeldTimer.
	public float HeldTimer {
		get {
			return heldTimer;
		}
	}
	
	/// MouseVector whe OnPress.
	public Vector3 MousePosOnEnter {
		get {
			return mousePosOnPress;
		}
	}	
	
	/// MouseVector OnRelease.
	public Vector3 MousePosOnRelease {
		get {
			return mousePosOnRelease;
		}
	}	
	
	/// MouseVector on OnHeld.
	public Vector3 MousePosOnHeld {
		get {
			return mousePosOnHeld;
		}
	}	
	
	// Hit vector. 3D position in the "Physic" world.
	public Vector3 HitPoint {
		get	{
			return rayCastHit.point;
		}
	}
	
	// 3D position in the "Physic" on release.
	public Vector3 HitPointOnRelease {
		get {
			return rayCastHitOnRelease.point;
		}
	}
	
	// Hit position on hold.
	public Vector3 HitPointOnHeld {
		get {
			return HitPoint3D(mousePosOnHeld);
		}
	}

	/// RaycastHit data, you only can get this on OnPress and OnHeld.
	public RaycastHit HitData {
		get {
			return rayCastHit;
		}
	}
	#endregion
	
	public void OverrideHitData(RaycastHit hitData) {
		rayCastHit = hitData;
	}
		
	// Physic webWalklak test functions
	
	/// <summary>
	/// If there is a "collider" and it is not over the UI layer, then this function sets the hit data.
	/// </summary>
	/// <param name="physicPosition">
	/// Physic Position of Screen Point of where you touch/click.
	/// </param>
	private bool HitPhysic(Vector3 physicPosition) 
	{
		if(Camera.main == null) return false;
		
		// Bit mask for the UI layer only; for example, if UILayer is layer 5, the mask is 1 << 5 =
		// 32.
		int layerMask = 1 << inputOutLineLayer;
		
		if(GUIManager.Instance != null && GUIManager.Instance.uiCamera != null)
		{
			ray = GUIManager.Instance.uiCamera.ScreenPointToRay(physicPosition);
			
			// Do we have a ui camera. If so, is it over one of our UI elements? if it is, don't check against everything else
			if(Physics.Raycast(ray, out rayCastHit, float.PositiveInfinity, layerMask)) 
			{
				return false;
			}
		}
		
		// Any press that gets past the UI check hides the open tooltip, even if nothing in the
		// world is hit afterwards.
		if(HUDElementTooltip.tooltipInstance!=null)
			HUDElementTooltip.tooltipInstance.Deactivate();
		
		ray = Camera.main.ScreenPointToRay(physicPosition);
		return Physics.Raycast(ray, out rayCastHit, float.PositiveInfinity, Mask); 
	}

	/// <summary>
	/// Same UI check as HitPhysic, but it fills the release hit data. hitObject comes from an
	/// unmasked raycast, so it can be on a layer that Mask excludes.
	/// </summary>
	private bool HitPhysicOnRelease(Vector3 physicPosition) 
	{
		if(Camera.main == null) return false;
		
		int layerMask = 1 << inputOutLineLayer;
		
		if(GUIManager.Instance != null && GUIManager.Instance.uiCamera != null)
		{
			ray = GUIManager.Instance.uiCamera.ScreenPointToRay(physicPosition);

			// Do we have a ui camera. If so, is it over one of our UI elements? if it is, don't check against everything else
			if(Physics.Raycast(ray, out rayCastHitOnRelease, float.PositiveInfinity, layerMask)) 
			{
				return false;
			}
		}

		// do a raycast to try to figure out what was hit
		rayRelease = Camera.main.ScreenPointToRay(physicPosition);
		RaycastHit hit;
		if(Physics.Raycast(rayRelease, out hit))
		{
			hitObject = hit.collider.gameObject;
		}
		else
		{
			hitObject = null;
		}

		return Physics.Raycast(rayRelease, out rayCastHitOnRelease, float.PositiveInfinity, Mask);
	}
	
	/// <summary>
	/// While a building is being moved, only that building's own collider is tested, so presses on
	/// other objects are ignored.
	/// </summary>
	private bool HitPhysicOnBuildingMode(Vector3 physicPosition) 
	{
		if(Camera.main == null) return false;
		if(BuildingManager.Instance.MovedBuilding == null) return false;
		
		Collider coll = BuildingManager.Instance.MovedBuilding.GetComponent<Collider>();
		
		if(coll==null) 
			return false;
		
		int layerMask = 1 << inputOutLineLayer;
		
		if(GUIManager.Instance != null && GUIManager.Instance.uiCamera != null)
		{
			ray = GUIManager.Instance.uiCamera.ScreenPointToRay(physicPosition);
			
			// Do we have a ui camera. If so, is it over one of our UI elements? if it is, don't check against everything else
			if(Physics.Raycast(ray, out rayCastHit, float.PositiveInfinity, layerMask)) 
			{
				return false;
			}
		}
		
		ray = Camera.main.ScreenPointToRay(physicPosition);
		return coll.Raycast(ray, out rayCastHit, float.PositiveInfinity); 
	}
	#region webWalklak test function
	
	/// <summary>
	/// If there is a "collider",  returns the 3D position.
	/// </summary>
	/// <param name="physicPosition">
	/// Physic Position of Screen Point of where you touch/click.
	/// </param>
	private Vector3 HitPoint3D(Vector3 physicPosition) {
		// With no hit, the default RaycastHit point is returned, which is the zero vector, so a
		// miss can't be told apart from a hit at the origin.
		if(Camera.main == null) return Vector3.zero;
		
		Ray hitRay = Camera.main.ScreenPointToRay(physicPosition);
		RaycastHit hit = new RaycastHit();		
		Physics.Raycast(hitRay, out hit, float.PositiveInfinity, Mask);
		
		return hit.point;
	}
	#endregion 

	/// Update this frame.
	public void Update() 
	{
		#region mouse and touch checks.
		// Mouse input in the editor, the Windows player and the web player; touch input elsewhere.
		if(Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.isWebPlayer){
			if(Input.GetMouseButtonDown(0)) {
				isPressed = true;
				mousePosOnPress = Input.mousePosition;
			} else if(Input.GetMouseButtonUp(0)) {
				isPressed = false;
				mousePosOnRelease = Input.mousePosition;
			}
			
			if(isHeld) {
				mousePosOnHeld = Input.mousePosition;
			}
		}else{
			// Every touch updates the same single state, so with several fingers the last touch
			// looped over wins the press, release or held position.
			for(int i=0; i<Input.touchCount; i++) {
				if(Input.GetTouch(i).phase==TouchPhase.Began){
					isPressed = true;
					mousePosOnPress = (Vector3)(Input.GetTouch(i).position);
				}else if(Input.GetTouch(i).phase==TouchPhase.Ended || Input.GetTouch(i).phase==TouchPhase.Canceled){
					isPressed = false;
					mousePosOnRelease = (Vector3)(Input.GetTouch(i).position);
				}
				
				if(isHeld) {
					mousePosOnHeld = (Vector3)(Input.GetTouch(i).position);
				}
			}
		}
		#endregion	
		// If isPressed and isHeld is right then call this.
		if (isPressed && !isHeld && !loadingSreenIsOn) 
		{	
			if (!isHeld)
			{
				bool hitPhysics = false;				
				
				if (BuildingManager.Instance.MovedBuilding!=null)
					hitPhysics = HitPhysicOnBuildingMode(mousePosOnPress);
				else
					hitPhysics = HitPhysic(mousePosOnPress);
				
				// isHeld is set even when nothing is hit, so a release still runs through the
				// release branch with heldObject null.
				if(hitPhysics && rayCastHit.collider != null) 
				{
					bool onGUI = false;
					
					if(GUIManager.Instance != null) 
					{
						GUIManager.Instance.DeactivateBannerTimestamp();
						GUIManager.Instance.DeactivateBarTooltipTimestamp();
						
						// When one of these panels is open, the press reaches no world object, but
						// the hide check below still runs.
						if(GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.BUILDING_INFO_WINDOW || 
							GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.SETTINGS || 
							GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.TOPLISTS || 
							GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.USESKULLSDIALOG || 
							GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.BATTLELOG || 
							GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.CONSTRUCTION_MENU || 
							GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.DOLLAR_SHOP || 
							GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.FACEBOOKLOGIN || 
							GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RANDOM_PVP_BATTLE || 
							GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.YESNO)
						{
							onGUI = true;
						}
						
						// Tapping the world outside any NGUI widget closes the current in-game
						// panel, except the chat window.
						if(UICamera.hoveredObject == null && GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CHAT_WINDOW)
						{
							GUIManager.Instance.HideCurrentInGamePanel();
						}
					}

					if(!onGUI)
					{
						heldObject = rayCastHit.collider.gameObject;
						
						if(heldObject) 
						{
							if(onPress != null)// global static event
								onPress(heldObject);
							
							// touchableObject interface
							TouchableObject touchableObject = heldObject.GetComponent<TouchableObject>();
							// A TouchableObject component gets a direct call; otherwise the object
							// gets the message, and having no receiver is not an error.
							if(touchableObject)
							{
								touchableObject.OnPress();
							}
							else // recoded messaging
							{
								heldObject.SendMessage("OnPress", SendMessageOptions.DontRequireReceiver);
							}
						}
					}
				}
				heldTimer = 0.0f;
				isHeld = true;
			}
		} 
		// if isPressed and isHeld true.
		else if (isPressed && isHeld && !loadingSreenIsOn) 
		{
			// heldTimer only counts up here; holdTime is never compared against it in this class.
			heldTimer += Time.deltaTime;
			
				if(heldObject) {
					TouchableObject touchable = heldObject.GetComponent<TouchableObject>();
					if(touchable) {
						touchable.OnHeld();
					} else {
						heldObject.SendMessage("OnHeld",SendMessageOptions.DontRequireReceiver);
					}
				}
		} 
		// otherwise if isPressed false. It means mouse is up. If isHeld true.
		else if (!isPressed && isHeld && !loadingSreenIsOn)	
		{
			// Called for the hit data and hitObject it sets; the event goes to heldObject from the
			// press, not to the object under the release point.
			if(HitPhysicOnRelease(mousePosOnRelease)) 
			{
			}
			
			if(heldObject) 
			{
				if(onRelease != null) 
					onRelease(heldObject);
				
				TouchableObject t = heldObject.GetComponent<TouchableObject>();
				
				if(t) 
				{
					t.OnRelease();
				} 
				else
				{
					heldObject.SendMessage("OnRelease", SendMessageOptions.DontRequireReceiver);
				}
			}
			
			heldObject = null;		
			isHeld = false;			
			heldTimer = 0.0f;
		} 
		// if nothing is true.
		else if (!isPressed && !isHeld && !loadingSreenIsOn) 
		{
			// Positions and timer reset every idle frame, so the getters read zero between
			// gestures.
			mousePosOnPress = Vector3.zero;
			mousePosOnRelease = Vector3.zero;
			mousePosOnHeld = Vector3.zero;
			heldTimer = 0.0f;
		}
	}
}
