/// <summary>
/// Plain holder for one player's id, display name and brawl points.
/// </summary>
public class BrawlPlayerData{
	
	public string playerID;
	public string playerName;
	public int brawlPoints;

}
