using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SquadBuilderButton : MonoBehaviour {
	public enum ButtonStatus
	{
		Idle,
		Pressed,
		Held,
		Dragging
	}
	
	public UnitTypes unitType;

	public bool m_Leader;

	[HideInInspector]
	public ObscuredInt m_QueuedCount;

	public UILabel m_AvailableLabel;
	public UILabel m_QueuedLabel;
	public UISprite m_QueuedBackground;
	public UISprite m_QueuedCancel;

	public UISprite background;
	
	public SquadBuilder m_SquadBuilder;
	
	private bool hasLeader = false;
	public ButtonStatus status;
	
	/// <summary>
	/// A release within shortTapDuration adds one unit; holding past longTapDuration starts repeat
	/// adds every addTime seconds.
	/// </summary>
	public static float shortTapDuration = 0.2f;
	public static float longTapDuration = 0.4f;
	public static float addTime = 0.05f;
	/// <summary>
	/// Starts at MaxValue so no timed add can fire before the first press stores a real time.
	/// </summary>
	private float m_Timer = float.MaxValue;
	
	private bool isAvailable ()
	{
		if (m_Leader && hasLeader) {
			return false;
		}
		return AvailableCount > 0;
	}

	public int AvailableCount
	{
		get
		{
			int availableCount = 0;
			if (m_Leader)
			{
				// A leader button offers at most one, and only while a leader is chosen, none is
				// queued here and none is spawned.
				if (LeaderManager.Instance.Leader != LeaderManager.LeaderType.None && m_QueuedCount == 0 && !SquadManager.Instance.IsLeaderSpawned)
				{
					availableCount = 1;
				}
			}
			else
			{
				// Available is the owned count minus the queue, floored at zero.
				availableCount = Mathf.Max(0, UnitManager.Instance.GetUnitCountByType(unitType) - m_QueuedCount);
			}
			return availableCount;
		}
	}
	
	public void Init (SquadBuilder squadBuilder)
	{
		if (squadBuilder) {
			this.m_SquadBuilder = squadBuilder;
		}

		// register for listening to Squad reset
		if (this.m_SquadBuilder != null)
		{
			// Both handlers run on every builder's Reset because onReset is static, not only on
			// this button's builder.
			SquadBuilder.onReset += this.ResetStatus;
			SquadBuilder.onReset += this.ResetQueuedCount;
		}
		
		background.spriteName = UnitManager.Instance.GetSpriteNameByType(unitType);
		// check for full team overwrite
		if(m_Leader && !GameManager.Instance.IsTeamFull()){
			if (background) {
				background.color = Color.grey;
			}
			if (m_AvailableLabel) {
				m_AvailableLabel.text = "LT_LEADER_LOCKED";
			}
			m_QueuedCount = 0;
			if (m_QueuedBackground && m_QueuedBackground.enabled) {
				m_QueuedBackground.enabled = false;
			}
			if (m_QueuedCancel && m_QueuedCancel.enabled) {
				m_QueuedCancel.enabled = false;
			}
			if (m_QueuedLabel && m_QueuedLabel.enabled) {
				m_QueuedLabel.enabled = false;
			}
			hasLeader = true;
		} else {
			UpdateUI ();
		}
	}

	private void OnDestroy ()
	{
		if (this.m_SquadBuilder != null)
		{
			SquadBuilder.onReset -= this.ResetStatus;
			SquadBuilder.onReset -= this.ResetQueuedCount;
		}
	}

	private void OnPress (bool pressed)
	{
		// Presses during a drag are ignored so that dragging the plan out does not add units.
		if (status == ButtonStatus.Dragging) { return;}

		// During these tutorials the queue is cleared and nothing can be added.
		if(TutorialsManager.Instance.GetCurrentRunningTutorial() == TutorialsManager.Tutorial.Sea4Consumable || TutorialsManager.Instance.GetCurrentRunningTutorial() == TutorialsManager.Tutorial.BombardmentConsumable){
			ResetStatus();
			ResetQueuedCount();
			return;
		}
		
		if(AvailableCount <= 0){//must have some available count
			ResetStatus ();
			return;
		}

		if (!m_SquadBuilder.CanAdd(this.unitType))//not enough threshold to unlock more units atm
		{
			ResetStatus ();
			return;
		}
		
		if(m_Leader && hasLeader)//already queued on the same button
		{
			ResetStatus ();
			ResetQueuedCount ();
			return;
		}
		
		//check squad cap, hack but we need to stop the logic spam AI
		if(!SquadManager.Instance.CanSpawnSquad()){
			string message = Language.Get("LT_TOO_MANY_SQUADS_ALREADY", "Squads");
			GUIManager.Instance.ShowImportantMessage(ref message);
			ResetStatus();
			ResetQueuedCount();
			return;
		}
		
		if (pressed){
			if (status == ButtonStatus.Idle) {
				// The timer starts only from Idle so a repeated press event does not restart the
				// hold.
				m_Timer = Time.realtimeSinceStartup;
				status = ButtonStatus.Pressed;
			}
			if (RtsCamera.instance)//main reason was this code was immediately leafing on press even if it was just a tap
			{
				// Stops the camera from reacting to the same touch that presses the button.
				RtsCamera.instance.FreezeForThisFrame = true;
			}
		} else {
			
			// Only a quick release from Pressed adds; a release after a hold adds nothing more,
			// since Update already added.
			if (status == ButtonStatus.Pressed) {
				//moved this inside this check to avoid accidental additions of units, only tap for add, hold for add multiple
				if (Time.realtimeSinceStartup < m_Timer + shortTapDuration)
				{
					Add();
				}
			}				
			
			ResetStatus ();
		}
		
	}

	private void OnDragStart ()
	{
		status = ButtonStatus.Dragging;
	}

	private void OnDragEnd ()
	{
		ResetStatus ();
	}

	private void ResetStatus ()
	{
		status = ButtonStatus.Idle;
	}

	private void ResetQueuedCount ()
	{
		// Removes one plan entry per queued unit before zeroing; zeroing first would leave them in
		// the builder.
		for (int i = 0; i < m_QueuedCount; i++) {
			m_SquadBuilder.RemoveMember (this.unitType);
		}

		m_QueuedCount = 0;
		
		UpdateUI ();
	}

	void Update ()
	{
		if (status == ButtonStatus.Idle){
			return;
		}
		
		if (status == ButtonStatus.Pressed)
		{
			// After longTapDuration one unit is added and the state moves to Held, where adds
			// repeat every addTime.
			if (Time.realtimeSinceStartup > m_Timer + longTapDuration)
			{
				Add();
				m_Timer = Time.realtimeSinceStartup;
				status = ButtonStatus.Held;
			}

		}
		else if (status == ButtonStatus.Held)
		{
			if (Time.realtimeSinceStartup > m_Timer + addTime)
			{
				Add();
				m_Timer = Time.realtimeSinceStartup;
			}
		}

		if (RtsCamera.instance)
		{
			RtsCamera.instance.FreezeForThisFrame = true;
		}
		
		UpdateUI();
	}

	private void OnCancelClick ()
	{
		ResetQueuedCount ();
		ResetStatus ();
	}
	
	private void Add ()
	{
		if (!isAvailable ()) {
			ResetStatus ();
			return;
		}

		if (!m_SquadBuilder.CanAdd (this.unitType)) {
			ResetStatus ();
			return;
		}

		int planned = m_SquadBuilder.m_SquadPlan.Count;
		m_SquadBuilder.AddMember (this.unitType);
		if (m_SquadBuilder.m_SquadPlan.Count == planned) {
			ResetStatus ();
			return;
		}
		AudioManager.sharedInstance.PlaySound("UI_units_Ramp_01", SoundInterruptType.DontInterrupt, false);

		// Counted only after AddMember; an add refused on the squad cap returns above and is not
		// counted.
		m_QueuedCount++;

		UpdateUI ();
		Item.DisableAllItems (); // temp code to deal with the disable of plane during tut... this is because of the Add gets called, and the tut will proceed, and when the tut proceeds, it needs to disable the plane item otherwise it can be double used.
	}

	internal void UpdateUI ()
	{
		if (background) {
			background.color = isAvailable () ? Color.white : Color.grey;
		}
		if (m_AvailableLabel) {
			m_AvailableLabel.text = AvailableCount.ToString ();
		}
		if (m_QueuedCount > 0) {
			if (m_QueuedBackground && !m_QueuedBackground.enabled) {
				m_QueuedBackground.enabled = true;
			}
			if (m_QueuedCancel && !m_QueuedCancel.enabled) {
				m_QueuedCancel.enabled = true;
			}
			if (m_QueuedLabel) {
				if(!m_QueuedLabel.enabled){
					m_QueuedLabel.enabled = true;
				}
				m_QueuedLabel.text = m_QueuedCount.ToString ();
			}
		} else {
			if (m_QueuedBackground && m_QueuedBackground.enabled) {
				m_QueuedBackground.enabled = false;
			}
			if (m_QueuedCancel && m_QueuedCancel.enabled) {
				m_QueuedCancel.enabled = false;
			}
			if (m_QueuedLabel && m_QueuedLabel.enabled) {
				m_QueuedLabel.enabled = false;
			}
		}
	}
}
