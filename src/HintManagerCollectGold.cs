/// <summary>
/// Points at the CollectGold icon over a resource building of the player's stronghold; a
/// tap on the icon (its HintElement) completes it.
/// </summary>
public class HintManagerCollectGold : HintBase
{
	public override TutorialsManager.Hint GetHintType()
	{
		return TutorialsManager.Hint.CollectGold;
	}

	public override bool IsReadyToStart()
	{
		return TutorialsManager.Instance != null && TutorialsManager.Instance.InPlayerStronghold() && ElementShown();
	}
}
