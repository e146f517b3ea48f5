/*
 * Sets this guide's name label to the localized Scallywag name.
 */
using UnityEngine;

public class TutorialScallywag : TutorialGuideBase {
	protected override void Start () {
		base.Start();
		if (nameLbl != null) {
			nameLbl.text = Language.Get("S_TUT_SCALLY_NAME","tutorial");
		}
	}
}
