/*
 * Guides the player, one step per Run call, through brewing the consumable a daily mission asks
 * for. The steps are: find and highlight the Mad Alchemist, wait for its radial menu, highlight
 * the info or instant-finish button, wait for the info window, highlight the consumable's
 * category, wait until that category is selected, then highlight the brew button. _step holds the
 * position, and every step that waits re-reads the open panel, aborting when the player opens
 * anything unexpected. The chosen consumable and its category are fixed in step 0 and reused by
 * every later step.
 */
using System.Linq;
using UnityEngine;

public class ShowMeHowBrewConsumables : ShowMeHowBase
{
	private Building _madAlchemistBuilding;
	/// <summary>
	/// Found in step 4 among the current window's children and read in steps 5 and 7 to see the
	/// selected category.
	/// </summary>
	private BuildingMadAlchemist _madAlchemistUI;

	/// <summary>
	/// LAST_ITEM means no consumable has been chosen yet. Step 0 aborts if no mission replaces it.
	/// </summary>
	private PowerupType _consumableToBrew = PowerupType.LAST_ITEM;
	private PowerupCategory _consumableCategory = PowerupCategory.NONE;

	public override ShowMeHowManager.ShowMeHow GetShowMeHowType()
	{
		return ShowMeHowManager.ShowMeHow.BrewConsumables;
	}

	public override bool ShouldAbort()
	{
		if (TutorialsManager.Instance == null || GUIManager.Instance == null || ShowMeHowManager.Instance == null)
		{
			return true;
		}
		return false;
	}

	public override void Run()
	{
		// Run does nothing until _allowRunFromTime has passed.
		if (Time.time < _allowRunFromTime)
			return;

		if (ShouldAbort())
		{
			Abort();
			return;
		}

		Building building = null;
		GameObject buildingGameObject = null;
		UIPanel inGameWindow = null;
		RadialMenu radialMenu = null;
	    PowerupCategory madAlchemistCurrentCategory;

	    switch (_step)
		{
			case 0:

				if (!BuildingManager.Instance.isBuildingConstructed(eBuildingType.MAD_ALCHEMIST))
				{
					Abort();
					return;
				}

				// Takes the first Mad Alchemist that is not upgrading. If every one is upgrading,
				// the camera jump and highlight are skipped, but the mission lookup below still
				// runs.
				building = Building.AllInstances.FirstOrDefault(b => b.buildingType == eBuildingType.MAD_ALCHEMIST && ! b.Upgrading);
				buildingGameObject = null;
				if (building != null)
				{
					buildingGameObject = building.gameObject;
				}

				if (buildingGameObject)
				{
					RtsCamera cam = Camera.main.GetComponent<RtsCamera>();
					if (cam)
					{
						cam.JumpTo(buildingGameObject);
						cam.ForcedUpdate();
					}

					_madAlchemistBuilding = buildingGameObject.GetComponent<Building>();
					if (_madAlchemistBuilding)
					{
						_toHighlight.Clear();
						_toHighlight.element = eHLElement.BUILDING;
						_toHighlight.buildingType = eBuildingType.MAD_ALCHEMIST;
						_toHighlight.objectRef = buildingGameObject;
						TutorialsManager.Instance.HighlightElement(ref _toHighlight);
					}
				}

				// Quest-sensitive handling

				foreach (BaseDailyMission mission in DailyMissionManager.Instance.CurrentDailyMissions)
				{
					// A USE_CONSUMABLES mission without a specific consumable sets GrenadeBomb but
					// the search continues. A mission naming a consumable wins and ends the loop.
					// With no USE_CONSUMABLES mission, the value stays LAST_ITEM and the guide
					// aborts.
					if (mission.MissionType == DailyMissionManager.DailyMissionTypes.USE_CONSUMABLES) {
						if (mission.Consumable == PowerupType.LAST_ITEM) {
							_consumableToBrew = PowerupType.GrenadeBomb;
						} else {
							_consumableToBrew = mission.Consumable;
							break;
						}
					}
				}

				if (_consumableToBrew != PowerupType.LAST_ITEM)
				{
					_consumableCategory = UnitManager.Instance.GetCategoryForPowerup(_consumableToBrew);
					AdvanceStep();
				}
				else
				{
					Abort();
				}
				break;

			case 1:
				// With no panel open, the step keeps waiting. A radial menu for another building,
				// or any other panel, aborts.
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU)
				{
					inGameWindow = GUIManager.Instance.GetCurrentInGameWindow();
					if (!inGameWindow)
					{
						Abort();
						return;
					}

					radialMenu = inGameWindow.GetComponent<RadialMenu>();
					if (!radialMenu)
					{
						Abort();
						return;
					}

					building = radialMenu.Building;
					if (!building)
					{
						Abort();
						return;
					}

					if (building.buildingType == eBuildingType.MAD_ALCHEMIST)
					{
						ClearHighlights();
						AdvanceStep();
					}
					else
					{
						Abort();
					}
				}
				else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
				{
					Abort();
				}
				break;

			case 2:
			
				_toHighlight.Clear();
				// If this consumable is already brewing, the instant-finish button is highlighted
				// instead of the info button.
				if (UnitManager.Instance.isBrewingConsumable(_consumableToBrew))
				{
					_toHighlight.element = eHLElement.INSTANT_FINISH;
				}
				else
				{
					_toHighlight.element = eHLElement.RADIAL_INFO_BUTTON;
				}
				TutorialsManager.Instance.HighlightElement(ref _toHighlight);
			
				AdvanceStep();
				break;

			case 3:
				// While the radial menu is still open, the step waits. The already-brewing case is
				// checked before the info window case.
				if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.RADIAL_MENU)
				{
					if (UnitManager.Instance.isBrewingConsumable(_consumableToBrew))
					{
						ClearHighlights();
						AdvanceStep(5);
					}
					else if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.BUILDING_INFO_WINDOW)
					{
						ClearHighlights();
						AdvanceStep();
					}
					else
					{
						Abort();
					}
				}
				break;
			case 4:
				_toHighlight.Clear();
				_toHighlight.element = eHLElement.CONSUMABLE_CATEGORY_BUTTON;
				_toHighlight.powerupCategory = _consumableCategory;
				TutorialsManager.Instance.HighlightElement(ref _toHighlight);

				if (!_madAlchemistUI)
				{
					_madAlchemistUI = GUIManager.Instance.GetCurrentInGameWindow().transform.GetComponentInChildren<BuildingMadAlchemist>();
				}
				AdvanceStep();
				break;
			case 5:
				if (!_madAlchemistUI)
				{
					Abort();
					return;
				}

				if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.BUILDING_INFO_WINDOW)
				{
					Abort();
					return;
				}

				madAlchemistCurrentCategory = _madAlchemistUI.currentCategory;
				// Waits without aborting until the player switches the alchemist window to the
				// highlighted category.
				if (madAlchemistCurrentCategory == _consumableCategory)
				{
					ClearHighlights();
					AdvanceStep();
				}
				break;
			case 6:

				_toHighlight.Clear();
				_toHighlight.element = eHLElement.BREW_CONSUMABLE_BUTTON;
				_toHighlight.powerupType = _consumableToBrew;
				TutorialsManager.Instance.HighlightElement(ref _toHighlight);

				AdvanceStep();
				break;
			case 7:
				// Closing the info window or starting the brew both end the wait. Moving the
				// alchemist to another category aborts.
				if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.BUILDING_INFO_WINDOW)
				{
					ClearHighlights();
					AdvanceStep();
				}

				if (UnitManager.Instance.isBrewingConsumable(_consumableToBrew))
				{
					ClearHighlights();
					AdvanceStep();
				}

				madAlchemistCurrentCategory = _madAlchemistUI.currentCategory;
				if (madAlchemistCurrentCategory != _consumableCategory)
				{
					Abort();
				}
				break;
			default:
				// Any _step outside 0 to 7 ends the guide.
				Abort();
				break;
		}
	}

}
