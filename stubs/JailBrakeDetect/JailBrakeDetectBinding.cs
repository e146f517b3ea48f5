// Stand-in for the jailbreak-detection plug-in's binding: the host is not a modified device, so every
// check answers false.
public static class JailBrakeDetectBinding
{
	public static void InitJailBreakDetect()
	{
	}

	public static bool isDeviceCracked() { return false; }

	public static bool isHaveAdBlocker() { return false; }

	public static bool isHaveAppCake() { return false; }

	public static bool isHaveCydia() { return false; }

	public static bool isHaveEvasion() { return false; }
}
