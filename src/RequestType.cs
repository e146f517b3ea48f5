/// <summary>
/// Kind of request a skull price is asked for (NetworkManager.RealTimeCostInSkulls).
/// </summary>
internal enum RequestType
{
	Normal
}
