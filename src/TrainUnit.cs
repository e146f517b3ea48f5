/*
 * Drives one unit button in a building's radial training menu. While the button is held, Update
 * fires attempts at shorter and shorter intervals. Each attempt checks that the building can hire
 * the type, is high enough level and can hire units; if not, it shows a message, otherwise it
 * starts PurchaseUnit. That coroutine checks the gold or rum balance, offers a top-up dialog, then
 * queues the unit and refreshes the menu. purchaseInProgress keeps this button to one running
 * coroutine.
 */
using System.Collections;
using UnityEngine;

public class TrainUnit : MonoBehaviour
{
	public UnitTypes type;

	public RadialMenu ParentMenu;

	public UISprite unitImage;

	public UILabel queueAmount;

	public UISprite currencyIcon;

	public UILabel priceLabel;

	private bool mouseDown;

	private float mouseDownTime;

	private bool purchaseInProgress;

	private UIPanel m_NotEnoughGold;

	private float timeInterval = 0.5f;

	private void Start()
	{
		if (base.gameObject != null)
		{
			TutorialElement component = base.gameObject.GetComponent<TutorialElement>();
			if (component != null)
			{
				component.descriptor.unitType = type;
			}
		}
		if (ParentMenu == null)
		{
			ParentMenu = base.transform.parent.GetComponent<RadialMenu>();
		}
		// Outposts are paid in gold and show the prayer icon; other buildings are paid in rum and
		// show the chest icon.
		if (currencyIcon != null && ParentMenu != null)
		{
			if (ParentMenu.Building.buildingType == eBuildingType.OUTPOST)
			{
				currencyIcon.spriteName = "icon_prayer";
			}
			else
			{
				currencyIcon.spriteName = "icon_treasure_chest";
			}
			UISpriteData atlasSprite = currencyIcon.GetAtlasSprite();
			// Fits the icon into a 45-unit box and keeps its aspect ratio. A 90x60 sprite has a
			// ratio of 1.5, giving width 45 and height 30; a square sprite takes the else branch
			// and becomes 45x45.
			float num = (float)atlasSprite.width / (float)atlasSprite.height;
			if (num > 1f)
			{
				currencyIcon.width = 45;
				currencyIcon.height = (int)((float)currencyIcon.width / num);
			}
			else
			{
				currencyIcon.height = 45;
				currencyIcon.width = (int)((float)currencyIcon.height * num);
			}
		}
	}

	private void OnPress(bool down)
	{
		// A new press resets the delay to 0.5 and makes the first attempt due on the next frame.
		mouseDown = down;
		if (mouseDown)
		{
			timeInterval = 0.5f;
			mouseDownTime = Time.time;
		}
	}

	private void Update()
	{
		if (!(Time.time >= mouseDownTime) || !mouseDown)
		{
			return;
		}
		// The interval is halved before scheduling, so the gaps between repeats run 0.25, 0.125,
		// 0.0625 s and so on. Holding the button soon gives an attempt nearly every frame.
		timeInterval *= 0.5f;
		mouseDownTime = Time.time + timeInterval;
		if (ParentMenu == null)
		{
			ParentMenu = base.transform.parent.GetComponent<RadialMenu>();
		}
		if ((bool)ParentMenu && (bool)ParentMenu.Building && ParentMenu.Building.Data.CanHire(type))
		{
			int unitLevelRequirement = BuildingManager.Instance.GetUnitLevelRequirement(ParentMenu.Building.buildingType, type);
			if (unitLevelRequirement > ParentMenu.Building.Level || !ParentMenu.Building.CanHireUnits())
			{
				string text = null;
				// Damage messages take priority over the level requirement, whose text puts the
				// required level in place of [HQLEVEL].
				if (!ParentMenu.Building.CanHireUnits() && ParentMenu.Building.buildingType == eBuildingType.BASIC_BARRACKS)
				{
					text = Language.Get("BARRACKS_DAMAGED");
				}
				else if (!ParentMenu.Building.CanHireUnits() && ParentMenu.Building.buildingType == eBuildingType.SHOOTING_RANGE)
				{
					text = Language.Get("SHOOTING_RANGE_DAMAGED");
				}
				else if (!ParentMenu.Building.CanHireUnits() && ParentMenu.Building.buildingType == eBuildingType.OUTPOST)
				{
					text = Language.Get("BARRACKS_DAMAGED");
				}
				else if (ParentMenu.Building.buildingType == eBuildingType.BASIC_BARRACKS)
				{
					text = Language.Get("REQ_BARRACKS_HQ").Replace("[HQLEVEL]", unitLevelRequirement.ToString());
				}
				else if (ParentMenu.Building.buildingType == eBuildingType.SHOOTING_RANGE)
				{
					text = Language.Get("REQ_SHOOTING_RANGE_HQ").Replace("[HQLEVEL]", unitLevelRequirement.ToString());
				}
				else if (ParentMenu.Building.buildingType == eBuildingType.OUTPOST)
				{
					text = Language.Get("UNTIL_CHURCH_HQ", "cmm_RNKUPG_church").Replace("[HQLEVEL]", unitLevelRequirement.ToString());
				}
				GUIManager.Instance.ShowImportantMessage(ref text);
			}
			else
			{
				// A repeat that arrives while a purchase is running is dropped, not queued.
				if (!purchaseInProgress)
				{
					StartCoroutine(PurchaseUnit());
				}
			}
		}
	}

	private IEnumerator PurchaseUnit()
	{
		purchaseInProgress = true;
		if (ParentMenu == null)
		{
			ParentMenu = base.transform.parent.GetComponent<RadialMenu>();
		}
		if (ParentMenu == null)
		{
			purchaseInProgress = false;
			yield break;
		}
		// While this button's shortfall dialog is still open, new purchases stop here.
		if ((bool)m_NotEnoughGold)
		{
			purchaseInProgress = false;
			yield break;
		}
		int unitCost2 = UnitManager.Instance.GetUnitPrice(type);
		if (ParentMenu.Building.buildingType == eBuildingType.OUTPOST)
		{
			int currentGold = GameManager.Instance.GetTotalGold();
			if (currentGold < unitCost2)
			{
				// The dialog asks for the shortfall; for example, cost 100 with 70 gold asks for
				// 30. The balance is read again after the dialog closes, so a top-up made there
				// lets the purchase go on.
				m_NotEnoughGold = GUIManager.Instance.ShowNotEnoughGoldDialog(unitCost2 - currentGold);
				while (GUIManager.Instance.NotEnoughDialogOpen)
				{
					yield return null;
				}
				if ((bool)m_NotEnoughGold)
				{
					Object.Destroy(m_NotEnoughGold.gameObject);
					m_NotEnoughGold = null;
				}
			}
			currentGold = GameManager.Instance.GetTotalGold();
			if (currentGold < unitCost2)
			{
				if ((bool)GameErrors.Instance)
				{
					GameErrors.Instance.SetError(eGameError.ERROR_OUT_OF_GOLD);
				}
				purchaseInProgress = false;
				yield break;
			}
		}
		else
		{
			int rum = GameManager.Instance.GetTotalRum();
			if (rum < unitCost2)
			{
				m_NotEnoughGold = GUIManager.Instance.ShowNotEnoughRumDialog(unitCost2 - rum);
				while (GUIManager.Instance.NotEnoughDialogOpen)
				{
					yield return null;
				}
				if ((bool)m_NotEnoughGold)
				{
					Object.Destroy(m_NotEnoughGold.gameObject);
					m_NotEnoughGold = null;
				}
			}
			rum = GameManager.Instance.GetTotalRum();
			if (rum < unitCost2)
			{
				if ((bool)GameErrors.Instance)
				{
					GameErrors.Instance.SetError(eGameError.ERROR_OUT_OF_RUM);
				}
				purchaseInProgress = false;
				yield break;
			}
		}
		EventManager.Instance.AddEvent(PirateEventCreator.CurrencyUse((ParentMenu.Building.buildingType != eBuildingType.OUTPOST) ? InGameCurrency.RUM : InGameCurrency.GOLD, UnitManager.Instance.GetUnitPrice(type), "UnitCreation." + type.ToString()));
		// Hiring is checked again because the building's state can change while the coroutine
		// waits on the dialog.
		if (ParentMenu.Building.Data.CanHire(type))
		{
			ParentMenu.Building.Data.QueueUnit(type);
			ParentMenu.SetUnitCount(base.gameObject);
			ParentMenu.UpdateUnitButtons();
			ParentMenu.Building.UpdateData();
			ParentMenu.RefreshQueueLabel();
		}
		purchaseInProgress = false;
	}
}
