/*
 * Drives one row of a building info panel: a name label, an icon, a current-value label and an
 * upgrade label, each found by child name in Awake. Refresh rebuilds their texts from Name,
 * CurrentValue, NextValue and Suffix. It scales the current value by an offer multiplier or a
 * stronghold buff when Name and buildingType match, then hides the upgrade row until
 * ShowUpgradeInfo shows it. Fields changed after Awake take effect only on the next Refresh.
 */
using UnityEngine;

public class BuildingInfoHitpoints : MonoBehaviour {
	public string Name = bl.wn(-1075467255);
	public string ImageName = bl.wn(-1075477232);
	public float CurrentValue;
	public float NextValue;
	public bool HideAll;
	public string Suffix = string.Empty;
	private UILabel nameLabel;
	private UILabel upgradeLabel;
	private UILabel currentLabel;
	private UISprite iconSprite;
	private GameObject cachedObject = null;
	internal eBuildingType buildingType;

	public GameObject cachedGameObject
	{
		get
		{
			if (cachedObject == null)
			{
				cachedObject = gameObject;
			}
			return cachedObject;
		}
	}

	private void Awake()
	{
		// Each child is optional: a missing one leaves its field null, and every later use checks
		// for that first.
		Transform transform = base.transform.FindChild(bl.wn(-1075466080));

		if (transform)
		{
			nameLabel = transform.gameObject.GetComponentInChildren<UILabel>();
		}

		transform = base.transform.FindChild(bl.wn(-1075467244));

		if (transform)
		{
			upgradeLabel = transform.gameObject.GetComponentInChildren<UILabel>();
		}

		transform = base.transform.FindChild(bl.wn(-1075467162));

		if (transform)
		{
			currentLabel = transform.gameObject.GetComponent<UILabel>();
		}

		transform = base.transform.FindChild(bl.wn(-1075466108));

		if (transform)
		{
			iconSprite = transform.gameObject.GetComponent<UISprite>();
		}

		if (iconSprite)
		{
			SetImage(ImageName, iconSprite.width, iconSprite.height);
		}

		// This overwrites any Suffix set in the inspector with a localized string whose
		// placeholder token is removed.
		Suffix = Language.Get(bl.wn(-1075467149), bl.wn(-1075474334)).Replace(bl.wn(-1075472929), string.Empty);
		Refresh();
	}

	public void SetImage(string imageName, int width, int height)
	{
		if (!iconSprite)
		{
			return;
		}
		iconSprite.spriteName = imageName;
		iconSprite.width = width;
		iconSprite.height = height;
	}

	/// <summary>
	/// Clearing the reference makes Refresh and ShowUpgradeInfo skip this label from then on.
	/// </summary>
	public void DestroyLabelCurrent()
	{
		if (currentLabel)
		{
			Object.Destroy(currentLabel.gameObject);
		}

		currentLabel = null;
	}

	public void Refresh()
	{
		if (nameLabel)
		{
			// For this Name, an extra fixed string goes between the localized name and Suffix.
			if (Name == bl.wn(-1075467200))
			{
				nameLabel.text = Language.Get(Name, bl.wn(-1075474334)) + bl.wn(-1075467183) + Suffix;
			}
			else
			{
				nameLabel.text = Language.Get(Name, bl.wn(-1075474334)) + Suffix;
			}
		}

		if (currentLabel)
		{
			float value, storageBuff, sightsBuff, secondaryBonus, primaryBonus;
			
			// The one ImageName that skips the multipliers shows CurrentValue plus 5, truncated,
			// so 12.3 displays 17.
			if (ImageName != bl.wn(-1075467096))
			{
				value = CurrentValue;

				// Offer multipliers scale the shown value for two Names, so 200 with 1.5 shows
				// 300. A multiplier above 1 turns the label green.
				if (Name == bl.wn(-1075467085))
				{
					primaryBonus = GameManager.Instance.GetGoldOfferMultiplier();
					value *= primaryBonus;

					if (primaryBonus > 1f)
					{
						currentLabel.color = Color.green;
					}
				}
				else if (Name == bl.wn(-1075467105))
				{
					secondaryBonus = GameManager.Instance.GetRumOfferMultiplier();
					value *= secondaryBonus;

					if (secondaryBonus > 1f)
					{
						currentLabel.color = Color.green;
					}
				}
				else if (Name == bl.wn(-1075467030) && (buildingType == eBuildingType.ANTI_AIR_TOWER || buildingType == eBuildingType.CANNON_TOWER || buildingType == eBuildingType.ARCHER_TOWER))
				{
					sightsBuff = 1f;

					// Buffs count only on a stronghold level whose PlayerId equals GameManager's
					// own player id. Elsewhere the multiplier stays 1.
					if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD && GameManager.Instance.CurrentLevel.PlayerId == GameManager.Instance.GetPlayerId())
					{
						sightsBuff = BuffManager.Instance.GetBuffPercentage(true, BuffID.ADJUST_SIGHTS);
					}

					value *= sightsBuff;

					if (sightsBuff > 1f)
					{
						currentLabel.color = Color.green;
					}
				}
				else if (Name == bl.wn(-1075467255))
				{
					// This is the same key as the default Name. Walls use one buff and the
					// distillery, storages and raid camp another, while other types show the raw
					// value.
					if (buildingType == eBuildingType.WALL || buildingType == eBuildingType.WALL_CORNER || buildingType == eBuildingType.DISTILLERY || buildingType == eBuildingType.RUM_STORAGE || buildingType == eBuildingType.GOLD_STORAGE || buildingType == eBuildingType.RAID_CAMP)
					{
						storageBuff = 1f;

						if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD && GameManager.Instance.CurrentLevel.PlayerId == GameManager.Instance.GetPlayerId())
						{
							if (buildingType == eBuildingType.WALL || buildingType == eBuildingType.WALL_CORNER)
							{
								storageBuff = BuffManager.Instance.GetBuffPercentage(true, BuffID.FORTIFY_WALLS);
							}
							else if (buildingType == eBuildingType.DISTILLERY || buildingType == eBuildingType.RUM_STORAGE || buildingType == eBuildingType.GOLD_STORAGE || buildingType == eBuildingType.RAID_CAMP)
							{
								storageBuff = BuffManager.Instance.GetBuffPercentage(true, BuffID.BOLSTER_LOCKS);
							}
						}

						value *= storageBuff;

						if (storageBuff > 1f)
						{
							currentLabel.color = Color.green;
						}
					}
				}

				// The cast truncates, so 99.9 displays 99.
				currentLabel.text = ((int)value).ToString();
			}
			else
			{
				currentLabel.text = ((int)(CurrentValue + 5f)).ToString();
			}
		}

		if (upgradeLabel)
		{
			// Shows the gain from upgrading, not the new total: 400 now and 450 next gives 50.
			// Buffs are not applied here.
			upgradeLabel.text = bl.wn(-1075475976) + ((int)(NextValue - CurrentValue)).ToString() + Suffix;
		}

		ShowUpgradeInfo(false);
	}

	public void ShowUpgradeInfo(bool show)
	{
		// With HideAll set, the whole row follows show; otherwise only the upgrade label toggles.
		if (HideAll)
		{
			if (nameLabel)
			{
				NGUITools.SetActive(nameLabel.gameObject, show);
			}

			if (iconSprite)
			{
				NGUITools.SetActive(iconSprite.gameObject, show);
			}

			if (currentLabel)
			{
				NGUITools.SetActive(currentLabel.gameObject, show);
			}
		}

		if (upgradeLabel)
		{
			NGUITools.SetActive(upgradeLabel.gameObject, show);
		}
	}
}
