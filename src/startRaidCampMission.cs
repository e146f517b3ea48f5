/*
 * Drives the start/cancel button of a raid camp mission item. When no mission is in progress, a
 * click finds the enclosing RaidCampMissionItem and asks its parent panel to start the mission.
 * When one is in progress, cancelling takes two clicks: the first relabels the button to confirm,
 * and the second asks the panel to cancel and restores the start label and sprite. The InProgress
 * property switches the mode flag together with the sprite and label, and every label change is
 * copied into the label's LabelLanguageChanger.
 */
using UnityEngine;
using I2.Loc;

/// <summary>
/// Start raid camp mission.
/// </summary>
public class StartRaidCampMission : MonoBehaviour
{
    #region FIELDS
    //reference to the button
    public UIButton button;
    
    //reference to the sprite
    public UISprite buttonSprite;

    //reference to the button text label so we can update it later
    public UILabel buttonText;

    //button state
    private bool cancelActive = false;

    //button state
    private bool cancelPressed = false;
    #endregion

    #region PROPERTIES
    public bool InProgress
    {
        get 
        { 
            return cancelActive; 
        }
        set 
        { 
            cancelActive = value;
            if (buttonSprite)
            {
                buttonSprite.spriteName = value ? "cancel_game_leave game_label" : "MISSIONS_start_btn"; 
            }

            if (buttonText)
            {
                buttonText.text = value ? Language.Get("MISSIONS_cancel_btn", "Label") :  Language.Get("MISSIONS_start_btn", "Label");
            }

            //do a language lookup on the new label text now that we've updated it so the alphabet ordering updates itself
            DoLanguageLookup( buttonText.text );
        }
    }
    #endregion

    //used to enabled this mission item. Doesnt actually destroy it
    public void SetEnabled(bool state)
    {
        if (button)
        {
            button.isEnabled = state;
            button.UpdateColor(false);
        }
    }
    
    //if in progress, onclick cancels
    //if not in progress, onclick starts
    //called by the button game object
    void OnClick()
    {
        if(cancelActive)
        {
            if(cancelPressed)
            {
                if(buttonText)
                {
                    buttonText.text = Language.Get("MISSIONS_start_btn","Label");

                    //do a language lookup on the new label text now that we've updated it so the alphabet ordering updates itself
                    DoLanguageLookup( buttonText.text );
                }

                //try to find the mission screen component we need to manage this onclick - get the parent panel component
                RaidCampMissionItem missionItem = NGUITools.FindInParents<RaidCampMissionItem>(gameObject);
                if(missionItem != null && missionItem.parentPanel != null)
                {
                    //tell the parent panel to move to or host the mission container this game object has
                    missionItem.parentPanel.CancelRaidMissionYesButtonHit(missionItem.missionId, missionItem);
                }
                
                
                if(buttonSprite)
                {
                    buttonSprite.spriteName = "MISSIONS_start_btn";
                }
                
                // cancelActive is not changed here, so clicks keep taking the cancel path until
                // InProgress is set to false.
                cancelPressed = false;
            }
            else
            {
                if(buttonText)
                {
                    buttonText.text = Language.Get("MISSIONS_confirm_btn","Label");
                                        
                    //do a language lookup on the new label text now that we've updated it so the alphabet ordering updates itself
                    DoLanguageLookup( buttonText.text );
                }
                
                // Nothing is cancelled yet; the next click while cancelActive is true performs the
                // cancel.
                cancelPressed = true;
            }
        }
        else
        {
            //try to find the mission screen component we need to manage this onclick - get the parent panel component
            RaidCampMissionItem missionItem = NGUITools.FindInParents<RaidCampMissionItem>(gameObject);
            if(missionItem != null && missionItem.parentPanel != null)
            {
                //tell the parent panel to move to or host the mission container this game object has
                missionItem.parentPanel.StartRaidMissionYesButtonHit(missionItem.missionId, missionItem);
            }
        }  
    }

    /// <summary>
    /// This function does a lookup on the subject of our label/text component so the translation functions don't come into effect.
    /// </summary>
    /// <param name="searchText">Search text.</param>
    private void DoLanguageLookup( string searchText )
    {
        // Copies the given text into findText of the label's LabelLanguageChanger, if the label
        // has one.
        LabelLanguageChanger labelLang = buttonText.GetComponent<LabelLanguageChanger>();
        if(labelLang)
        {
            labelLang.findText = searchText;
        }
    }

}
