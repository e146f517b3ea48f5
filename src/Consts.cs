/// <summary>
/// Sound, sprite and text keys used when resources are collected.
/// </summary>
public static class Consts
{
	public const string AUDIO_COIN_GOT = "CoinsCollected";
	public const string AUDIO_REWARD_GOT = "TransferResources";

	public const string UI_ICON_GOLD = "Icon-Gold";
	public const string UI_ICON_RUM = "Icon-Rum";

	// Sprite names of the collect button; the full variant adds UI_NTR_COLLECT_FULL.
	public const string UI_NTR_GOLD_COLLECT = "collect_gold";
	public const string UI_NTR_RUM_COLLECT = "collect_rum";
	public const string UI_NTR_COLLECT_FULL = "_full";

	public const string UI_GOLD_GOT = "GOLD_GOT";
	public const string UI_REWARD_GOT = "REWARD_GOT";
	public const string UI_REWARD_FULL = "REWARD_FULL";
	public const string UI_MESSAGE_GOLD_STORAGE_FULL = "GOLD_STORAGE_FULL";
	public const string UI_MESSAGE_RUM_STORAGE_FULL = "RUM_STORAGE_FULL";
}
