// Stand-in for the AppLovin Unity plugin (global static class AppLovin): no rewarded ad is ever ready, so the game
// falls back to its other ad network.
public static class AppLovin
{
    public static void SetSdkKey(string sdkKey)
    {
    }

    public static void InitializeSdk()
    {
    }

    public static void SetUnityAdListener(string gameObjectToNotify)
    {
    }

    public static void LoadRewardedInterstitial()
    {
    }

    public static bool IsIncentInterstitialReady()
    {
        return false;
    }

    /// <summary>Never reached, since no rewarded ad is ever ready.</summary>
    public static void ShowRewardedInterstitial()
    {
    }
}
