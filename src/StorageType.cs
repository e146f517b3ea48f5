using System;

/// <summary>
/// Resources a storage holds, as flags: a building can store gold, rum or both.
/// </summary>
[Flags]
public enum StorageType
{
	None = 0,
	Gold = 1,
	Rum = 2
}
