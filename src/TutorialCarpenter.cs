/// <summary>
/// A guide that sets its name label to the localized carpenter name after the base setup.
/// </summary>
public class TutorialCarpenter : TutorialGuideBase
{
	protected override void Start()
	{
		base.Start();
		if(nameLbl != null)
		{
			nameLbl.text = Language.Get("TUTORIAL_CARPENTER_NAME", "TutorialGuideBase");
		}
	}
}
