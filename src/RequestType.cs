/// <summary>
/// Kind of request a skull price is asked for (NetworkManager.RealTimeCostInSkulls).
/// </summary>
public enum RequestType
{
	Normal
}
