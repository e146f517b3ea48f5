/*
 * Shows a localized prompt telling the player they lack skulls and offers a buy button. Setting
 * SkullsNeeded fills all three labels, and either button raises OnClicked with the dialog itself
 * and then destroys it.
 */
using UnityEngine;
using Zenmetor.Localization;

public class BuySkullsDialog : MonoBehaviour
{
    public UILabel titleTextLabel;
    public UILabel textLabel;
    public UILabel buttonLabel;
    public bool WasApplyClicked = false;
    
    private int _skullsNeeded;
    
    public event System.Action<BuySkullsDialog> OnClicked;
    
    public int SkullsNeeded
    {
        get { return _skullsNeeded; }
        set 
        { 
            // The count is stored first, and then the title, body and button labels are each
            // refreshed with a localized string.
            _skullsNeeded = value; 
            SetButtonText(Language.Get("$P31STRING_TEAM_DEFENSE_BUYSKULLSBUTTON", "P31")); 
            SetText(Language.Get("$P31STRING_TEAM_DEFENSE_BUYSKULLS", "P31")); 
            SetTitleText(Language.Get("$P31STRING_TEAM_DEFENSE_INSUFFCIENTSKULLS", "P31")); 
        }
    }
    
    public void SetTitleText(string text)
    {
        // An unassigned or destroyed label tests false, so a dialog missing any label can still be
        // filled.
        if(titleTextLabel)
        {
            titleTextLabel.text = text;
        }
    }
    public void SetText(string text)
    {
        if(textLabel)
        {
            textLabel.text = text;
        }
    }
    public void SetButtonText(string text)
    {
        if(buttonLabel)
        {
            buttonLabel.text = text;
        }
    }
    public void ApplyClicked()
    {
        // Handlers tell buy from close only by reading this flag, so it must be set before the
        // event fires.
        WasApplyClicked = true;
        if(OnClicked != null) OnClicked(this);
        // Unity finishes destroying the object at the end of the frame, so handlers can still read
        // the dialog while they run.
        Destroy(gameObject);
    }
    
    public void CloseClicked()
    {
        WasApplyClicked = false;
        if(OnClicked != null) OnClicked(this);
        Destroy(gameObject);
    }
}
