/*
 * Guide character variant whose name label, after the base setup, shows the localized DUDE text.
 */
using UnityEngine;
using Bridge;

public class TutorialGuide : TutorialGuideBase
{
    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        if (nameLbl != null)
        {
            nameLbl.text = Language.Get("DUDE");
        }
    }
}
