/// <summary>
/// Points at the CollectRum icon over a resource building of the player's stronghold; a
/// tap on the icon (its HintElement) completes it.
/// </summary>
public class HintManagerCollectRum : HintBase
{
	public override TutorialsManager.Hint GetHintType()
	{
		return TutorialsManager.Hint.CollectRum;
	}

	public override bool IsReadyToStart()
	{
		return TutorialsManager.Instance != null && TutorialsManager.Instance.InPlayerStronghold() && ElementShown();
	}
}
