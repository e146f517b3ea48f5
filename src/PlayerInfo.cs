/// <summary>
/// What each player looks like to the client when received
/// </summary>
public struct PlayerInfo
{

  ///////////////////////////
  //  Player Information   //
  ///////////////////////////

  public string id;
  public string tribe;
  public string name;
  public int notoriety;
  public UnitTypes leader;
  public string facebookId;
  public int lighthouseLevel;
  public FriendType friendType;
  public bool isOnline;
  /// <summary>
  /// Every field is assigned on every branch, as a struct constructor must do before it returns. A
  /// key that is absent or fails to parse leaves the field at string.Empty, 0, UnitTypes.NONE or
  /// FriendType.UNKNOWN.
  /// </summary>
  public PlayerInfo(string pID, JSONObject data)
  {
    id = pID;
    // Shared by all the string lookups; each field is assigned from it only when GetField returns
    // true.
    string temp = string.Empty;
    if (data.GetField(ref temp, "tribe"))
      tribe = temp;
    else
      tribe = string.Empty;
    if (data.GetField(ref temp, "name"))
      name = temp;
    else
      name = string.Empty;
    UnitTypes typeParsed;
    // NONE both when the key is missing and when its text matches no UnitTypes member.
    if (data.GetField(ref temp, "leader"))
    {
      typeParsed = UnitTypes.NONE;
      if (ToolKit.TryParseEnum(ref typeParsed, temp))
        leader = typeParsed;
      else
        leader = UnitTypes.NONE;
    }
    else
      leader = UnitTypes.NONE;
    if (data.GetField(ref temp, "facebookId"))
      facebookId = temp;
    else
      facebookId = string.Empty;
    int num = 0;
    if (data.GetField(ref num, "notoriety"))
      notoriety = num;
    else
      notoriety = 0;
    if (data.GetField(ref num, "lighthouseLevel"))
      lighthouseLevel = num;
    else
      lighthouseLevel = 0;
    if (data.GetField(ref temp, "friendType"))
    {
      FriendType friendTypeParsed = FriendType.UNKNOWN;
      if (ToolKit.TryParseEnum(ref friendTypeParsed, temp))
        friendType = friendTypeParsed;
      else
        friendType = FriendType.UNKNOWN;
    }
    else
      friendType = FriendType.UNKNOWN;
    isOnline = false;
    // Stays false unless the key exists, then takes the node's boolean.
    if (data.HasField("isOnline"))
      isOnline = data["isOnline"].b;
  }

}
