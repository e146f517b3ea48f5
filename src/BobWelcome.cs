/// <summary>
/// The steps of Bob's welcome tips (lighthouse, mad alchemist, rum storage), in the order the tips
/// advance through them one by one.
/// </summary>
public class BobWelcome
{
	public enum LighthouseSteps
	{
		INTRODUCTION,
		SELL_TIP_OPEN,
		SEND_TO_MISTER_BOB_DIALOGUE_OPEN,
		SHOW_BOB_SHOP,
		SELLING_LIGHTHOUSE_END,
		BUYING_COOLDOWN
	}

	public enum AlchemistSteps
	{
		INTRODUCTION,
		ALCHEMIST_INTRO
	}

	public enum RumStorageSteps
	{
		INTRODUCTION,
		RUM_STORAGE_FIRST_BUILT,
		RUM_STORAGE_END
	}
}
