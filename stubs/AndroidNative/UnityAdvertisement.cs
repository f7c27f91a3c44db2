// Stand-in for the game's Java advertisement class behind AN_VungleAdProxy: a video is always ready and completes; banners and native ads do nothing.
public static class UnityAdvertisement
{
    /// <summary>The GameObject the Java side sends its callbacks to (UnitySendMessage); it holds AN_VungleAdProxy.</summary>
    public const string CallbackObjectName = "AN_VungleAdProxy";

    public static int VideosShown { get; private set; }

    static UnityAdvertisement()
    {
        UnityEngine.StandIn.ResetHook += () => VideosShown = 0;
    }

    internal static bool TryCall(string method, object[] args, out object result)
    {
        result = null;
        switch (method)
        {
            case "getVideoAdAvailable":
                result = true;
                return true;
            case "canShowMoreGame":
            case "getNativeLoaded":
            case "getNativeWithBanner":
            case "getNativeWithNgs":
            case "getDevAdSwtich":
                result = false;
                return true;
            case "freeAd":
            case "playVideoAds":
                VideosShown++;
                SA_Dispatcher.UnitySendMessage(CallbackObjectName, "adsVideoPlayCompletedCallback", "");
                return true;
            case "showGameAd":
            case "showMoreGameScene":
            case "showBanner":
            case "hideBanner":
            case "setSmallBanner":
            case "showExitDialog":
            case "showRate":
            case "nativeAdShow":
            case "nativeAdHide":
            case "devAdClick":
            case "recordIsNoAd":
                return true;
        }
        return false;
    }
}
