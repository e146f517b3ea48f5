using Xunit;

/// <summary>
/// The start, as the example runs it: the first scene's Loader, the age-verification callback, the
/// menu level's managers, login and player data from the server stand-in, up to the returning
/// player's stronghold being asked for.
/// </summary>
public class BootTests
{
	[Fact]
	public void BootLoadsTheReturningPlayerAndAsksForTheStronghold()
	{
		// The stronghold's level load is started by GameManager.LoadLevel through an Invoke of a
		// hidden method name; with the string resource absent that name matches no method, so the
		// boot is checked up to the stronghold being asked for with the player's data loaded.
		using (World world = World.Boot())
		{
			Assert.Equal(World.PlayerId, GameManager.Instance.GetPlayerId());
			Assert.True(NetworkManager.Instance.IsOnline());
			Assert.True(MissionManager.Instance.DoneLoading);

			// The play button and GameManager each start the game once; nothing asks for the stronghold
			// again every half second while it loads.
			world.StepUntil(() => false, 150);
			LevelData asked = GameManager.Instance.CurrentLevel;
			world.StepUntil(() => false, 60);
			Assert.Same(asked, GameManager.Instance.CurrentLevel);

			// Past the block, the stronghold's level as the engine would load it: the saved buildings come back.
			world.LoadStronghold();
			Assert.Equal(5, BuildingManager.Instance.GetPlayerBuildings().Count);
			world.Settle();
		}
	}
}
