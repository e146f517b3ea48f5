/*
 * Base behaviour for a battle HUD item button that is selected by click, used, and then locked
 * through a timed cooldown. Each instance joins a static list in Awake and leaves it in OnDestroy,
 * so selecting one can deselect the others and DisableAllItems can reach them all. A shared static
 * flag, raised while a range preview runs, makes LateUpdate freeze the main RTS camera for that
 * frame. Subclasses hook OnActivate, OnDeactivate, SetUpSprites and UnregisterEvents. When an
 * amount label exists, it gates selection by the stock count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour
{
	protected Boolean IsActive;
	public static Item ActiveItem = null;
	/// <summary>
	/// Shared by all items: true while a range preview coroutine runs, and read in LateUpdate to
	/// freeze the camera.
	/// </summary>
	protected static Boolean m_bFreezeCamera = false;
	private static GameObject m_ReferencePlane = null;
	private static Material m_ReferenceMaterial = null;
	/// <summary>
	/// Gates OnClick; it is cleared during a cooldown and when the amount reaches zero.
	/// </summary>
	protected Boolean m_Enabled = true;
	public UISprite m_Sprite;
	public UISprite m_DisabledSprite;
	public UISprite m_SelectedSprite;
	public UILabel m_AmountLabel;
	public Color ReferenceColor = Color.red;
	public Single m_CoolDownTime = 6f;
	public String ReadyAnimationName;
	private String messageText;
	protected Int32 m_Amount;
	protected Single m_CoolDown;
	private Single m_CoolDownStartMax;
	private static List<Item> m_AllItems = new List<Item>();
	/// <summary>
	/// True while the cooldown coroutine runs; OnClick uses it to pick the message shown for a
	/// disabled leader skill.
	/// </summary>
	private Boolean m_IsInCooldown;
	private Coroutine m_CoolDownRoutine;
	protected Boolean m_leaderSkill;
	protected Single m_Range;
	private static RtsCamera m_RtsCamera;
	private Boolean m_Selected;
	private Boolean m_setEnabled;
	public Boolean IsSetEnabled()
	{
		return this.m_setEnabled;
	}
	/// <summary>
	/// Based on the remaining cooldown time, not on the m_IsInCooldown flag.
	/// </summary>
	public Boolean IsInCooldown()
	{
		return this.m_CoolDown > 0f;
	}
	protected virtual void Awake()
	{
		Item.m_AllItems.Add(this);
		this.SetSelected(false);
		this.SetEnabled(true, true);
		this.SetUpSprites();
	}
	protected virtual void OnDestroy()
	{
		Item.m_AllItems.Remove(this);
	}
	protected virtual void SetUpSprites()
	{
	}
	/// <summary>
	/// The preview plane is created once and shared by all items. Its scale is twice m_Range, so a
	/// range of 5 gives a plane 10 units across. While this item stays selected, the plane follows
	/// the held touch point every 0.05 s; then it is hidden and the camera freeze is lifted.
	/// </summary>
	protected IEnumerator UpdateReferencePlane(Color color)
	{
		WaitForSeconds waitTime = new WaitForSeconds(0.05f);
		Item.m_bFreezeCamera = true;
		if (Item.m_ReferencePlane == null)
		{
			UnityEngine.Object planePrefab = Resources.Load("REFERENCE_PLANE_PATH");
			if (planePrefab)
			{
				Item.m_ReferencePlane = UnityEngine.Object.Instantiate(planePrefab) as GameObject;
			}
			if (Item.m_ReferencePlane == null)
			{
				yield break;
			}
			SkinnedMeshRenderer planeRenderer = Item.m_ReferencePlane.GetComponentInChildren<SkinnedMeshRenderer>();
			Item.m_ReferencePlane.name = "REFERENCE_PLANE_NAME";
			if (Item.m_ReferencePlane.GetComponent<Animation>())
			{
				Item.m_ReferencePlane.GetComponent<Animation>().enabled = false;
			}
			Material planeMaterial = Resources.Load("REFERENCE_MATERIAL_PATH", typeof(Material)) as Material;
			if (planeMaterial)
			{
				Item.m_ReferenceMaterial = UnityEngine.Object.Instantiate<Material>(planeMaterial);
			}
			if (Item.m_ReferenceMaterial != null)
			{
				planeRenderer.material = Item.m_ReferenceMaterial;
			}
			Item.m_ReferencePlane.transform.eulerAngles = Vector3.right * 90f;
		}
		Item.m_ReferencePlane.SetActive(true);
		Item.m_ReferencePlane.transform.localScale = Vector3.one * this.m_Range * 2f;
		if (Item.m_ReferenceMaterial != null)
		{
			Item.m_ReferenceMaterial.SetColor("REFERENCE_COLOR_PROPERTY", color);
		}
		while (this.m_Selected)
		{
			Item.m_ReferencePlane.transform.position = TouchManager.Instance.HitPointOnHeld;
			yield return waitTime;
		}
		Item.m_ReferencePlane.SetActive(false);
		Item.m_bFreezeCamera = false;
		yield break;
	}
	private void OnClick()
	{
		// Clicks are ignored while either consumable tutorial is running.
		if (TutorialsManager.Instance.GetCurrentRunningTutorial() == TutorialsManager.Tutorial.Sea4Consumable || TutorialsManager.Instance.GetCurrentRunningTutorial() == TutorialsManager.Tutorial.BombardmentConsumable)
		{
			return;
		}
		if (!this.m_Enabled)
		{
			// Only leader skills explain why they are disabled: a cooldown message while the
			// cooldown coroutine runs, otherwise a wrong-state message.
			if (this.m_leaderSkill)
			{
				if (!this.m_IsInCooldown)
				{
					this.messageText = Language.Get("LEADERSKILL_WRONGSTATE", "Sticker");
				}
				else
				{
					this.messageText = Language.Get("LEADERSKILL_COOLDOWN", "Sticker");
				}
				GUIManager.Instance.ShowImportantMessage(ref this.messageText);
			}
			return;
		}
		// A second click on a selected item deselects it.
		if (this.m_Selected)
		{
			this.SetSelected(false);
			return;
		}
		foreach (Item current in Item.m_AllItems)
		{
			if (!(current == this))
			{
				current.SetSelected(false);
			}
		}
		if (BattleControl.Instance != null)
		{
			BattleControl.Instance.builder.Reset(false);
		}
		// Selection succeeds only with stock left or when there is no amount label to track stock;
		// for example, amount 0 with a label leaves the item unselected.
		this.SetSelected(this.m_Amount > 0 || this.m_AmountLabel == null);
		SquadManager.Instance.IgnoreClick();
	}
	public virtual void OnActivate()
	{
		Debug.Log(this + " OnActivate");
		this.UpdateEnabledState();
	}
	public virtual void OnDeactivate()
	{
		Debug.Log(this + " OnDeactivate");
		this.UpdateEnabledState();
	}
	public void SetSelected(Boolean selected)
	{
		if (this.m_Sprite != null && this.m_Sprite != null)
		{
			NGUITools.SetActive(this.m_Sprite.gameObject, true);
		}
		if (this.m_SelectedSprite != null && this.m_SelectedSprite.gameObject != null)
		{
			// The selected sprite is scaled to 1.2 while selected and back to 1 otherwise.
			this.m_SelectedSprite.transform.localScale = ((!selected) ? Vector3.one : new Vector3(1.2f, 1.2f));
			NGUITools.SetActive(this.m_SelectedSprite.gameObject, selected);
		}
		this.m_Selected = selected;
		if (selected)
		{
			this.OnActivate();
		}
		else
		{
			this.OnDeactivate();
		}
		this.UpdateEnabledState();
	}
	/// <summary>
	/// When setAllowedToEnable is false, only m_setEnabled and the disabled overlay change, so
	/// clicks keep their previous gate. The overlay fill is reset to full.
	/// </summary>
	public void SetEnabled(Boolean Enabled, Boolean setAllowedToEnable = true)
	{
		if (setAllowedToEnable)
		{
			this.m_Enabled = Enabled;
		}
		this.m_setEnabled = Enabled;
		if (this.m_DisabledSprite != null && this.m_DisabledSprite.gameObject != null)
		{
			NGUITools.SetActive(this.m_DisabledSprite.gameObject, !Enabled);
			this.m_DisabledSprite.fillAmount = 1f;
		}
	}
	/// <summary>
	/// Each call starts a new coroutine and overwrites the stored handle.
	/// </summary>
	public void StartCoolDown(Single cooldown)
	{
		this.m_CoolDown = cooldown;
		this.m_IsInCooldown = true;
		this.m_CoolDownRoutine = base.StartCoroutine(this.UpdateCoolDown());
	}
	private IEnumerator UpdateCoolDown()
	{
		Debug.Log(string.Concat(new object[]
		{
			base.name,
			" Cool Down BEGIN: ",
			this.m_CoolDown,
			" secs."
		}));
		this.SetEnabled(false, true);
		this.m_CoolDownStartMax = this.m_CoolDown;
		// The do-while runs at least one frame, even for a zero cooldown. The overlay fill is
		// remaining time over starting time: 1.5 s left of 6 gives 0.25, and the fill empties as
		// time passes.
		do
		{
			this.m_CoolDown -= Time.deltaTime;
			if (this.m_DisabledSprite != null)
			{
				this.m_DisabledSprite.fillAmount = this.m_CoolDown / this.m_CoolDownStartMax;
			}
			yield return null;
		}
		while (this.m_CoolDown > 0f);
		this.m_IsInCooldown = false;
		Debug.Log(base.name + " Cool Down COMPLETE!");
		// An Animator on the item plays the ready animation; without one, the current HUD panel
		// plays it by name.
		if (this.ReadyAnimationName != string.Empty)
		{
			Animator component = base.GetComponent<Animator>();
			if (component != null)
			{
				Debug.LogWarning("Using Animator rather than Sprite Animation for Item: " + this.ReadyAnimationName);
				component.Play(this.ReadyAnimationName);
			}
			else
			{
				HUDPanel component2 = GUIManager.Instance.GetCurrentActivePanel().GetComponent<HUDPanel>();
				if (component2 != null)
				{
					component2.PlayBattleHudAnimation(this.ReadyAnimationName);
				}
			}
		}
		this.SetEnabled(true, true);
		yield break;
	}
	public void SetAmount(Int32 amount)
	{
		// Negative amounts are clamped to 0; at 0 the item is disabled and a running cooldown is
		// stopped so it cannot re-enable the item when it would finish.
		this.m_Amount = Mathf.Max(0, amount);
		this.UpdateEnabledState();
		if (this.m_Amount == 0)
		{
			if (this.m_CoolDownRoutine != null)
			{
				base.StopCoroutine(this.m_CoolDownRoutine);
				this.m_CoolDownRoutine = null;
			}
			this.SetEnabled(false, true);
		}
	}
	/// <summary>
	/// Only refreshes the amount label text, so amount 3 shows x3; it does nothing when there is no
	/// label.
	/// </summary>
	private void UpdateEnabledState()
	{
		if (this.m_AmountLabel == null)
		{
			return;
		}
		this.m_AmountLabel.text = "x" + this.m_Amount;
	}
	public virtual void UnregisterEvents()
	{
	}
	protected void ItemUsed()
	{
		this.SetSelected(false);
		if (this.m_SelectedSprite != null && this.m_SelectedSprite.gameObject != null)
		{
			this.m_SelectedSprite.transform.localScale = Vector3.one;
			NGUITools.SetActive(this.m_SelectedSprite.gameObject, false);
		}
	}
	/// <summary>
	/// Runs on every item, so the camera is frozen each frame while the shared flag is set. The
	/// RtsCamera found on the main camera is cached statically once it is first found.
	/// </summary>
	public void LateUpdate()
	{
		if (!Item.m_bFreezeCamera)
		{
			return;
		}
		if (Item.m_RtsCamera == null)
		{
			Item.m_RtsCamera = ((!(Camera.main != null)) ? null : Camera.main.GetComponent<RtsCamera>());
		}
		if (Item.m_RtsCamera != null)
		{
			Item.m_RtsCamera.FreezeForThisFrame = true;
		}
	}
	/// <summary>
	/// Deselects every live item in the registry and skips destroyed entries.
	/// </summary>
	public static void DisableAllItems()
	{
		for (Int32 i = 0; i < Item.m_AllItems.Count; i++)
		{
			Item item = Item.m_AllItems[i];
			if (item)
			{
				item.SetSelected(false);
			}
		}
	}
}
