// Stands in for the AppLovin ad SDK: never ready, sends no events.
public static class AppLovin
{
	public static void InitializeSdk()
	{
	}

	public static void SetUnityAdListener(string gameObjectName)
	{
	}

	public static void PreloadInterstitial()
	{
	}

	public static void LoadRewardedInterstitial()
	{
	}

	public static bool IsIncentInterstitialReady()
	{
		return false;
	}

	public static void ShowInterstitial()
	{
	}

	public static void ShowRewardedInterstitial()
	{
	}
}
