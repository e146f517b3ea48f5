/*
 * Runs the upgrade button of a building's radial menu. A click is refused with a tutorial message
 * while the button is disabled. When the radial upgrade option is off and the building info window
 * is not open, it skips the radial flow and opens the building window on its upgrade tab in
 * confirmation mode. Otherwise the first click arms the button (buzz sound, flip to the confirm
 * sprite, radial menu in confirmation state), and the second runs DoConfirmationUpgradePress. That
 * coroutine checks the build rules, takes gold or skulls, waits on shortfall or carpenter dialogs,
 * begins the upgrade and restores the button and menu.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;

/// <summary>
/// Starts the upgrade process for a building, this is attached to the upgrade button.
/// </summary>
public class StartUpgrade : MonoBehaviour 
{
    #region FIELDS
    public GameObject upgradeButtonImage;
    /// <summary>
    /// Set by the first click so that the next click confirms instead of arming again; cleared at
    /// the end of DoConfirmationUpgradePress.
    /// </summary>
    private bool upgradeButtonImagePressed = false;
    /// <summary>
    /// Resting scale of upgradeButtonImage captured on the first click and used as the end of the
    /// flip tween.
    /// </summary>
    private Vector3 originalScale = Vector3.zero;
    /// <summary>
    /// Set through EnableUpgradeButton; while false, every click only shows the tutorial message.
    /// </summary>
    private bool enabledUpgradeButton = true;
    #endregion

    #region CLASS MEMBERS

    private void Awake()
    {
        UIPlaySound sound = GetComponent<UIPlaySound>();
        if(sound)
        {
            // The click sound starts as buttonclick2; the arming click swaps it to buzzzzz and the
            // confirming press swaps it back.
            sound.audioClip = Instantiate(Resources.Load("Sound/GUI/buttonclick2")) as AudioClip;    
        }
    }

    /// <summary>
    /// Enables the upgrade button. (Used mostly for tutorial) .
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    public void EnableUpgradeButton(bool state)
    {
        enabledUpgradeButton = state;
    }

    /// <summary>
    /// Raises the click event.
    /// </summary>
    void OnClick() 
    {
        // Checked first, so a disabled button shows the tutorial message even when the non-radial
        // shortcut would apply.
        if(enabledUpgradeButton == false)
        {
            string message = Language.Get("TUTORIAL_ENABLE_UPGRADE_LABEL", "Label");
            GUIManager.Instance.ShowImportantMessage(ref message);
            return;
        }
        
        //see if the player has select the "new" interface that does not use the radial menu, then simply go directly to the upgrade panel load process
        if (!GUIManager.Instance.UseRadialMenuUpgrade && GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.BUILDING_INFO_WINDOW)
        {
            OpenUpgradePanel();
            return;
        }
        
        //if the button has been pressed once, start the confirmation process
        if(upgradeButtonImagePressed == true)
        {
            // Runs as a coroutine because confirmation may wait across frames while dialogs are
            // open.
            StartCoroutine(DoConfirmationUpgradePress());
        }
        else
        {                                   
            //if this is the first press of the button, show the confirmation state and register that the button has been pressed
            upgradeButtonImagePressed = true;

            UIPlaySound sound = GetComponent<UIPlaySound>();
            if(sound)
            {
                sound.audioClip = Resources.Load("Sound/GUI/buzzzzz") as AudioClip;    
            }

            //store our current scale
            if(upgradeButtonImage)
            {
                // Stored before the tween starts so that ShowUpgradeButtonConfirmState has the
                // resting scale to return to.
                originalScale = upgradeButtonImage.transform.localScale;
                StartCoroutine(ShowUpgradeButtonConfirmState());
            }
        	
            //we know this button is a child of the radial menu so we can access the menu's functions directly
            RadialMenu menu = ((RadialMenu)(transform.parent).GetComponent<RadialMenu>());
            // If the parent has no RadialMenu, the menu update is skipped but the button stays
            // armed.
            if(menu)
            {
                menu.ShowConfirmationState(true);
                menu.EnableUpgradeConfirmationButtons(true);
            }
        }
    }

    /// <summary>
    /// Opens the upgrade panel.
    /// </summary>
    private void OpenUpgradePanel()
    {
        //get reference to the panel that the building upgrade functions are on
        RadialMenu menu = (RadialMenu)(transform.parent).GetComponent<RadialMenu>();
        // Returns without closing anything when the parent has no menu or the menu has no
        // building.
        if (menu == null || menu.Building == null)
        {
            return;
        }

        //close the radial menu first.
        menu.Close();

        //uses radical menu, but show larger upgrade panel - open up building info panel on upgrade tab
        BuildingPanel parentPanel = (BuildingPanel)(menu.Building.OpenBuildingWindow());
        if (parentPanel)
        {
            // The upgrade tab is chosen by index 1, so reordering the panel's tabs changes which
            // tab this opens.
            UITab upgradeTab = (UITab)parentPanel.SelectTab(1);
            BuildingInfoPanel buildingInfoPanel = (BuildingInfoPanel)upgradeTab.gameObject.GetComponentInChildren<BuildingInfoPanel>();
            if (buildingInfoPanel)
            {
                // ParentBuilding is set before the confirmation is shown, so the panel works with
                // the menu's building.
                buildingInfoPanel.ParentBuilding = menu.Building;
                if (buildingInfoPanel.upgradeButton)
                {
                    buildingInfoPanel.upgradeButton.DelayedAnimation = 0.0f;
                    buildingInfoPanel.upgradeButton.ShowConfirmation();
                    buildingInfoPanel.EnableUpgradeConfirmationButtons(true);
                }
            }
        }       
    }

    /// <summary>
    /// Raises the confirm button press event. Starts the level upgrade
    /// </summary> 
	/// <returns>The confirm button press.</returns>
    private IEnumerator DoConfirmationUpgradePress()
    {
        // Without a parent there is no radial menu to use; the coroutine ends before the reset at
        // the bottom, so the button stays armed.
        if(gameObject.transform.parent == null)
        {
            yield break;
        }

        UIPlaySound playSound = GetComponent<UIPlaySound>();
        if(playSound)
        {
            playSound.audioClip = Resources.Load("Sound/GUI/buttonclick2") as AudioClip;    
        }
        
        //the first thing that should happen in the call back is the BeginUpgrading function sequence, however, 
        //if it fails then we should revert the button back to the original state and allow the panel be shown again later
        RadialMenu radialMenu = (RadialMenu)(gameObject.transform.parent.gameObject).GetComponent<RadialMenu>();
        // With no menu or building nothing is bought, but the button and menu are still reset
        // below.
        if (radialMenu != null && radialMenu.Building != null)
        {
            // Leaves the confirmation state before any check, so the menu exits it whether or not
            // the upgrade starts.
            radialMenu.ShowConfirmationState(false);

            Building building = radialMenu.Building;

            //if the upgrade begins successfully
            string message = "";
            // All checks are for the next level; CanBuild may fill message, which is shown at the
            // end of this block.
            if (BuildingManager.Instance.CanBuild(building.buildingType, building.Level + 1, ref message, true))
            {
                int price = BuildingManager.Instance.GetPriceForLevel(building.buildingType, building.Level + 1);

                // The building type decides the currency; any type that is not gold is handled as
                // skulls.
                if (BuildingManager.Instance.TypeToCurrency(building.buildingType) == InGameCurrency.GOLD)
                {
                    // check current gold count against the price we're about to route to startBuilda
                    int goldAmount   = GameManager.Instance.GetTotalGold();                    
                    // Example: a price of 500 with 300 gold shows the not-enough-gold dialog for
                    // 200, and the gold amount is read again after the dialog closes.
                    if( price > goldAmount )
                    {
					    // show proper modal
					    UIPanel notEnoughGoldDialog = GUIManager.Instance.ShowNotEnoughGoldDialog( price - goldAmount );
					    yield return null;

					    // wait, must refresh building upgrade panel on dismiss;
                        while ( GUIManager.Instance.NotEnoughDialogOpen )
                        {
						    yield return null;
					    }

					    if( notEnoughGoldDialog != null )
					    {
						    Destroy( notEnoughGoldDialog.gameObject );
					    }
                    }


                    //reevaluate the gold count after the alert window may have opened
                    goldAmount = GameManager.Instance.GetTotalGold();
                    if( price > goldAmount )
                    {
                        // A non-empty message makes the block at the end show the missing-gold
                        // text, and the upgrade does not start.
                        message = Language.Get("BUILDING_MISSING_GOLD_LABEL");
                    }
                    else
                    {
                        //if the building does not require carpenters, just go ahead with it
                        if ( BuildingManager.Instance.IsCarpenterAvailable(building.buildingType) )
                        {
                            // Gold is taken only after BeginUpgrading is called, and only on this
                            // path or the carpenter retry below.
                            building.BeginUpgrading();

                            //decrement the player gold count locally, update display
                            GameManager.Instance.SpendGold(price);
                        }
                        else
                        {
                            // No carpenter is free, so the dialog is shown; once it closes the
                            // check runs once more before anything is charged.
                            GUIManager.Instance.AddNotAvailableCarpenterMessage("CARPENTER_NB_NOT_AVAILABLE");
					        UIPanel notEnoughCarpentersDialog = GUIManager.Instance.ShowNotEnoughCarpentersDialog();
					
                            while ( GUIManager.Instance.NotEnoughCarpentersDialogOpen )
                            {
                                yield return null;                              
                            }
                            
                            // Rechecked after the dialog closes; the price is charged only if a
                            // carpenter is now free.
                            if (BuildingManager.Instance.IsCarpenterAvailable(building.buildingType) )
                            {
                                building.BeginUpgrading();

                                //decrement the player gold count locally, update display
                                GameManager.Instance.SpendGold(price);
                            }
                            else
                            {
                                // Ending here skips the reset at the bottom, so it runs before leaving.
                                ResetUpgradeButton(radialMenu);
                                yield break;
                            }
                        }                        
                    }
                }
                else
                {
                    //if the player has the skulls (and it requires skulls) then it doesnt matter if a carpenter is available or not
                    //if the player has enough skulls then they are good to go since they can press the skulls-kill-carpenter button to 
                    //free up a carpenter
                    if (GameManager.Instance.Skulls >= price)
                    {
                        //if the building does not require carpenters, just go ahead with it
                        if ( BuildingManager.Instance.IsCarpenterAvailable(building.buildingType) )
                        {
                            // A free carpenter is still required even with enough skulls;
                            // otherwise the carpenter dialog path below runs.
                            building.BeginUpgrading();
                            GameManager.Instance.Skulls -= price;

                            //added for QA testing response
                            EventManager.Instance.AddAPIEvent( PirateEventCreator.SkullSpecific( PirateEventCreator.SkullUseTarget.BuildingUpgradeFinish, price, true, string.Empty ) );
                            EventManager.Instance.AddEvent( PirateEventCreator.CurrencyUse( InGameCurrency.SKULLS, price, "BUY_BUILDING_UPGRADE_" + building.buildingType.ToString() + StringTable.LookupString(-1075462667) + (building.Level + 1).ToString() ) );

                        }
                        else
                        {
                            GUIManager.Instance.AddNotAvailableCarpenterMessage("CARPENTER_NB_NOT_AVAILABLE");
					        UIPanel notEnoughSkullsDialog = GUIManager.Instance.ShowNotEnoughCarpentersDialog();
					
                            while ( GUIManager.Instance.NotEnoughCarpentersDialogOpen )
                            {
                                yield return null;                              
                            }
                            
                            if ( BuildingManager.Instance.IsCarpenterAvailable(building.buildingType) )
                            {
                                building.BeginUpgrading();
                                GameManager.Instance.Skulls -= price;

                                //added for QA testing response
                                EventManager.Instance.AddAPIEvent( PirateEventCreator.SkullSpecific( PirateEventCreator.SkullUseTarget.BuildingUpgradeFinish, price, true, string.Empty ) );
                                EventManager.Instance.AddEvent( PirateEventCreator.CurrencyUse( InGameCurrency.SKULLS, price, "BUY_BUILDING_UPGRADE_" + building.buildingType.ToString() + StringTable.LookupString(-1075462667) + (building.Level + 1).ToString() ) );
                            }
                            else
                            {
                                // Same early exit as on the gold path, with the same reset.
                                ResetUpgradeButton(radialMenu);
                                yield break;
                            }
                        }

                    }
                    else
                    {
                        //i the player doesnt have enough skulls, show the not enough dialog screen
                        GUIManager.Instance.ShowNotEnoughSkullsDialog(price - GameManager.Instance.Skulls);
                    }   
                }                 
            } 

	        //check for carpenter exception... leave this class string as empty to avoid carpenter message display
	        if( message.Length > 0 )
	        {
		        //show a dialog/error message and set the data on the next button's sound component
		        GUIManager.Instance.ShowImportantMessage(ref message); //now shown immediatly...
	        }
        }

        ResetUpgradeButton(radialMenu);
    }

    /// <summary>
    /// Lets the confirmation press run again and brings the radial menu and the button's sprite
    /// back to their normal state.
    /// </summary>
    private void ResetUpgradeButton(RadialMenu radialMenu)
    {
        //let the confirmation press run again later in the case that the operation failed to start building upgrade for our building
        upgradeButtonImagePressed = false;

        //revert the radial menu back to original state too
        if (radialMenu != null)
        {
            // Brings the radial menu back to its normal state after any outcome that reaches this
            // point, including a refused upgrade.
            radialMenu.Initialize();
        }
        
        if(upgradeButtonImage)
        {

            //set the sprite object of the background sprite of the generic "normal" state of the upgrade press button.
            UISprite buttonSprite = upgradeButtonImage.GetComponent<UISprite>();
            if(buttonSprite)
            {
                // Restores the normal sprite that ShowUpgradeButtonConfirmState replaced with
                // cancel_game_radial_menu.
                buttonSprite.spriteName = "radial_menu_upgrade_tap";
            }
        }
    }

    /// <summary>
    /// Shows the upgrade button's confirmation state - firts click wait for confirm
    /// </summary> 
	/// <returns>The upgrade button confirmation state.</returns>
    private IEnumerator ShowUpgradeButtonConfirmState()
    {
        //this call back reverts the button back to it's original state, but waits a tenth of a second before doing so
        //to display the confirmation step on the radial menu while it's shown
        TweenScale.Begin(upgradeButtonImage, 0.1f, new Vector3(0.1f, originalScale.y, 1f));
        // The first tween squashes x to 0.1 and keeps the original y over the same 0.1 s, so the
        // sprite swaps while the image is thin, before the tween back to originalScale.
        yield return new WaitForSeconds(0.1f);

        //set the sprite object of the background sprite of the confirm state of the upgrade press button.
        UISprite sprite = upgradeButtonImage.GetComponent<UISprite>();
        if(sprite)
        {
            sprite.spriteName = "cancel_game_radial_menu";
        }

        TweenScale.Begin(upgradeButtonImage, 0.1f, originalScale);
    }

    #endregion
}
