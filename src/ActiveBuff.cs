using System;

/// <summary>
/// A buff in force for a player: the buff's data and when it runs out. A new one holds the empty
/// buff (NONE) that never ran.
/// </summary>
public class ActiveBuff
{
	public StaticBuff buff;
	public DateTime expirationTime;

	public ActiveBuff()
	{
		Init();
	}

	/// <summary>
	/// Back to the empty buff.
	/// </summary>
	public void Init()
	{
		buff = new StaticBuff();
		buff.Init();
		expirationTime = DateTime.MinValue;
	}

	public DateTime expiresAt
	{
		get { return expirationTime; }
	}

	public StaticBuff BuffMetadata
	{
		get { return buff; }
	}
}
