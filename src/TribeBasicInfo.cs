/// <summary>
/// Builds a tribe summary from server JSON. Colors are parsed from enum names, defaulting to
/// DarkBlue and LightGreen, and the emblem defaults to 1 when those fields are absent. The name is
/// Base64-decoded from the name field. The role comes from the members entry whose id equals the
/// local player id and stays UNKNOWN if that entry or its role is missing.
/// </summary>
public struct TribeBasicInfo
{
	public string name;

	public int emblem;

	public BaseTribePanel.EmblemColor primaryColor;

	public BaseTribePanel.EmblemColor secondaryColor;

	public BaseTribePanel.TribeRole role;

	public TribeBasicInfo(JSONObject json)
	{
		BaseTribePanel.EmblemColor eC = BaseTribePanel.EmblemColor.DarkBlue;
		BaseTribePanel.EmblemColor eC2 = BaseTribePanel.EmblemColor.LightGreen;
		int num = 1;
		BaseTribePanel.TribeRole tR = BaseTribePanel.TribeRole.UNKNOWN;
		if (json.HasField("primaryColor"))
		{
			ToolKit.TryParseEnum(ref eC, json["primaryColor"].str);
		}
		if (json.HasField("secondaryColor"))
		{
			ToolKit.TryParseEnum(ref eC2, json["secondaryColor"].str);
		}
		if (json.HasField("emblem"))
		{
			num = (int)json["emblem"].n;
		}
		if (json["members"] != null && json["members"].isContainer)
		{
			foreach (JSONObject item in json["members"].list)
			{
				if (item.HasField("id"))
				{
					string text = item["id"].str;
					if (text == GameManager.Instance.GetPlayerId() && item.HasField("role"))
					{
						ToolKit.TryParseEnum(ref tR, item["role"].str);
					}
				}
			}
		}
		emblem = num;
		string s = string.Empty;
		json.GetField(ref s, "name");
		name = NetworkManager.Base64Decode(s);
		primaryColor = eC;
		secondaryColor = eC2;
		role = tR;
	}
}
