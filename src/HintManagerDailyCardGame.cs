/// <summary>
/// Points at the daily card game while the player has a free draw in his stronghold; it completes
/// when the card game is opened or its element tapped.
/// </summary>
public class HintManagerDailyCardGame : HintBase
{
	public override TutorialsManager.Hint GetHintType()
	{
		return TutorialsManager.Hint.DailyCardGame;
	}

	public override bool IsReadyToStart()
	{
		return TutorialsManager.Instance != null && GameManager.Instance != null && TutorialsManager.Instance.InPlayerStronghold()
			&& GameManager.Instance.HasFreeCardGames();
	}

	public override void Run()
	{
		if (GUIManager.Instance != null && GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.CARD_GAME)
		{
			Complete();
		}
	}
}
