/*
 * Guide character variant whose name label, after the base setup, shows the localized ENEMY text.
 */
using UnityEngine;
using Bridge;

public class TutorialEnemy : TutorialGuideBase
{
    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        if (nameLbl != null)
        {
            nameLbl.text = Language.Get("ENEMY");
        }

    }
}
