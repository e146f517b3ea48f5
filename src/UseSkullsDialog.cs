/*
 * Asks the player to pay skulls in place of a missing amount of gold, rum or time, and reports
 * which button closed it. The caller first uses one of the three amount setters. That setter keeps
 * only its own amount, has NetworkManager convert it to a skull price, and fills the button and
 * resource labels. The caller then listens to OnClicked or reads the Was flags. Either button
 * raises the event and then destroys the dialog.
 */
using UnityEngine;
using System;

public class UseSkullsDialog : MonoBehaviour {

    public UILabel titleTextLabel;
    public UILabel textLabel;
    public UILabel buttonLabel;
    public UILabel needAmountLabel;
    public UILabel needTextLabel;
    public UISprite needTypeImage;
    public UILabel InstructionLbl;

    /// <summary>
    /// Skull price for whichever amount was set last; it is read-only from outside and only the
    /// three setters change it.
    /// </summary>
    private int skullsNeeded;



    public int SkullsNeeded
    {
        get { return this.skullsNeeded; }
    }

    private int gold;
    public int GoldNeeded
    {
        get { return gold; }
        // Zeroing rum and time first keeps a single resource kind active, so only the amount set
        // last is non-zero.
        set
        {
            rum = 0;
            time = 0;

            gold = value;
            this.skullsNeeded = NetworkManager.Instance.AmountToSkulls(gold, QuabefenAppParameters.ResourceToSkullsType.GOLD);

            SetButtonText(skullsNeeded.ToString());

            if (needAmountLabel)
            {
                needAmountLabel.text = gold.ToString();
            }

            if (needTextLabel)
            {
                needTextLabel.text = Language.Get("GOLD", "DICTIONARY");
            }

            if (needTypeImage)
            {
                needTypeImage.spriteName = "inapp_gold";
            }
        }
    }



    private int rum;
    public int RumNeeded
    {
        get { return rum; }
        set
        {
            gold = 0;
            time = 0;

            rum = value;
            this.skullsNeeded = NetworkManager.Instance.AmountToSkulls(rum, QuabefenAppParameters.ResourceToSkullsType.RUM);

            SetButtonText(skullsNeeded.ToString());

            if (needAmountLabel)
            {
                needAmountLabel.text = rum.ToString();
            }

            if (needTextLabel)
            {
                needTextLabel.text = Language.Get("RUM", "DICTIONARY");
            }

            if (needTypeImage)
            {
                needTypeImage.spriteName = "inapp_rum_1";
            }
        }
    }


    private double time;
    public double TimeNeeded
    {
        get { return time; }
        set
        {
            gold = 0;
            rum = 0;

            // Time has no amount or icon to show, so the resource labels and image are hidden and
            // the button's skull price is all the player sees.
            time = value;
            this.skullsNeeded = NetworkManager.Instance.AmountToSkulls(time, QuabefenAppParameters.ResourceToSkullsType.TIME);

            SetButtonText(skullsNeeded.ToString());

            if (needAmountLabel)
            {
                NGUITools.SetActive(needAmountLabel.gameObject, false);
            }

            if (needTextLabel)
            {
                NGUITools.SetActive(needTextLabel.gameObject, false);
            }

            if (needTypeImage)
            {
                NGUITools.SetActive(needTypeImage.gameObject, false);
            }
        }
    }


    /// <summary>
    /// SetInstruction clears this flag. Awake is deferred for an object created inactive, and the
    /// flag stops it from overwriting an instruction that was already set.
    /// </summary>
    private bool useDefaultInstruction = true;

    void Awake()
    {
        if (useDefaultInstruction && InstructionLbl)
        {
            InstructionLbl.text = Language.Get("BASE_INFO_FUSE", "DICTIONARY");
        }
    }

    public void SetTitleText(string titleText)
    {
        if (titleTextLabel)
        {
            titleTextLabel.text = titleText;
        }
    }

    public void SetText(string text)
    {
        if (textLabel)
        {
            textLabel.text = text;
        }
    }

    public void SetInstruction(string instructuctionText)
    {
        if (InstructionLbl)
        {
            InstructionLbl.text = instructuctionText;

            useDefaultInstruction = false;
        }
    }

    public void SetButtonText(string buttonText)
    {
        if (buttonLabel)
        {
            buttonLabel.text = buttonText;
        }
    }


    public bool WasApplyClicked = false;
    public bool WasCloseClicked = false;

    public event Action<UseSkullsDialog> OnClicked;

    /// <summary>
    /// The flags are set before the event fires so handlers can read them from the passed dialog.
    /// Unity defers Destroy to the end of the frame, so handlers still get a live object.
    /// </summary>
    public void ApplyClicked()
    {
        WasApplyClicked = true;
        WasCloseClicked = false;

        if (OnClicked != null)
            OnClicked(this);

        Destroy(this.gameObject);
    }

    public void CloseClicked()
    {
        WasApplyClicked = false;
        WasCloseClicked = true;

        if (OnClicked != null)
            OnClicked(this);

        Destroy(this.gameObject);
    }
}
