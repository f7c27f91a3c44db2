/*
 * Exposes the game's ad features as static wrappers that call methods by name on one Java class.
 * Void calls go through AN_ProxyPool.CallStatic and value-returning calls go through
 * AN_ExtpandProxyPool.CallRetStatic, so off Android every bool getter yields false. Two instance
 * methods taking a string run stored callbacks, and the video callback runs at most once per
 * freeAd request. The banner helpers check the player's ad settings first. The native ad helpers
 * turn a screen or orthographic-world y into pixel sizes and positions for nativeAdShow.
 */
using System;
using UnityEngine;
using SolneDex.Bubble;

public class AN_VungleAdProxy : MonoBehaviour
{
    private const string CLASS_NAME = "com.valradex.bubblepandarescue.UnityAdvertisement";

    private static Action onVideoPlayCompeted;
    private static Action onExitGamePlay;

    private static void CallActivityFunction(string methodName, params object[] args)
    {
        AN_ProxyPool.CallStatic(CLASS_NAME, methodName, args);
    }

    private static RetType CallActivityReultFunction<RetType>(string methodName, params object[] args)
    {
        return AN_ExtpandProxyPool.CallRetStatic<RetType>(CLASS_NAME, methodName, args);
    }

    public static void showGameAd(int id)
    {
        CallActivityFunction("showGameAd", id);
    }

    public static void showMoreGameScene()
    {
        CallActivityFunction("showMoreGameScene");
    }

    public static void showBanner()
    {
        var playerProfile = UserProfileManager.Instance.GetPlayer();
        var lastUnlockLevel = LevelManagerService.Instance.getLastUnlockLevel();

        // Ends without calling Java for no-ads players or while the last unlocked level is at or
        // below NONE_AD_LEVEL; with NONE_AD_LEVEL 5, level 5 shows no banner and level 6 does.
        if (playerProfile.m_IsNoneAdsPlayer || (lastUnlockLevel <= playerProfile.NONE_AD_LEVEL))
        {
            return;
        }
        CallActivityFunction("showBanner");
    }

    public static void playVideoAds()
    {
        CallActivityFunction("playVideoAds");
    }

    /// <summary>
    /// The Java call is made before the callback is stored. Passing null clears any callback left
    /// from an earlier request.
    /// </summary>
    public static void freeAd(Action callback)
    {
        CallActivityFunction("freeAd");
        if (callback != null)
            AN_VungleAdProxy.onVideoPlayCompeted = callback;
        else
        {
            AN_VungleAdProxy.onVideoPlayCompeted = null;
        }
    }

    public static void hideBanner()
    {
        CallActivityFunction("hideBanner");
    }

    public static bool canShowMoreGame()
    {
        return CallActivityReultFunction<bool>("canShowMoreGame");
    }

    public static bool getVideoAdAvailable()
    {
        return CallActivityReultFunction<bool>("getVideoAdAvailable");
    }


    public static void showExitDialog()
    {
        CallActivityFunction("showExitDialog");
    }

    public void exitGamePlay(string msg)
    {
        // The msg argument is ignored; the method only runs onExitGamePlay when one is set.
        if (onExitGamePlay != null)
        {
            onExitGamePlay();
        }
    }

    public static void setSmallBanner(bool isSmall)
    {
        CallActivityFunction("setSmallBanner", isSmall);
    }

    public void adsVideoPlayCompletedCallback(string msg)
    {

        // Clearing after the call means a second completion message does nothing until freeAd
        // stores a new callback.
        if (onVideoPlayCompeted != null)
        {
            onVideoPlayCompeted();
            onVideoPlayCompeted = null;
        }
    }

    public static void showRate()
    {
        CallActivityFunction("showRate");
    }

    public static bool getNativeLoaded()
    {
        return CallActivityReultFunction<bool>("getNativeLoaded");
    }

    /// <summary>
    /// 展示原生广告
    /// </summary>
    /// <param name="w">px</param>
    /// <param name="h">px</param>
    /// <param name="x">px</param>
    /// <param name="y">px</param>
    public static void nativeAdShow(int w, int h, int x, int y)
    {
        CallActivityFunction("nativeAdShow", w, h, x, y);
    }

    /// <summary>
    /// 隐藏原生广告
    /// </summary>
    public static void nativeAdHide()
    {
        CallActivityFunction("nativeAdHide");
    }

    /// <summary>
    /// 是否还显示原生广告
    /// </summary>
    /// <returns></returns>
    public static bool getNativeWithBanner()
    {
        return CallActivityReultFunction<bool>("getNativeWithBanner");
    }

    public static bool getNativeWithNgs()
    {
        return CallActivityReultFunction<bool>("getNativeWithNgs");
    }

    /// <summary>
    /// 获取开发者账号广告开关
    /// </summary>
    /// <returns></returns>
    public static bool getDevAdSwtich()
    {
        return CallActivityReultFunction<bool>("getDevAdSwtich");
    }

    /// <summary>
    /// 开发者点击事件
    /// </summary>
    public static void devAdClick()
    {
        CallActivityFunction("devAdClick");
    }

    /// <summary>
    /// 是否应该展示原生广告，传图是否有ng账号广告，ng账号下表帐户不显示原生广告
    /// </summary>
    /// <returns></returns>
    public static bool NeedShowNativeAd(bool haveNgs)
    {
        // With haveNgs the banner is hidden and the result needs both a loaded native ad and
        // getNativeWithNgs. Otherwise the result is just whether a native ad is loaded. The banner
        // is then shown unless a loaded native ad reports getNativeWithBanner false, and
        // showBanner can still decline.
        bool isNative = AN_VungleAdProxy.getNativeLoaded();
        if (haveNgs)
        {
            AN_VungleAdProxy.hideBanner();
            isNative = AN_VungleAdProxy.getNativeWithNgs() && isNative;
        }
        else
        {
            if (isNative)
            {
                if (AN_VungleAdProxy.getNativeWithBanner())
                {
                    AN_VungleAdProxy.showBanner();
                }
                else
                {
                    AN_VungleAdProxy.hideBanner();
                }
            }
            else
            {
                AN_VungleAdProxy.showBanner();
            }
        }

        return isNative;
    }

    //获得need移动距离
    public static float getNativeAdWithBannerOffset(float y, float paddingSide, float orthographicSize, bool isScreenPos = true)
    {
        float offset = 0;
        // Returns 0 when no native ad is loaded, so callers need no check of their own.
        if (!getNativeLoaded())
        {
            return offset;
        }

        Vector2 bgsize = new Vector2(0, orthographicSize * 2);
        // The orthographic view is 2*orthographicSize units tall, so ratioY maps a world y to 0 at
        // the bottom and 1 at the top. Only when isScreenPos is false is it scaled to pixels.
        float ratioY = (orthographicSize + y) / bgsize.y;

        Vector2 scrsize = new Vector2(Screen.width, Screen.height);
        float posY = y;
        if (!isScreenPos)
        {
            posY = ratioY * scrsize.y;
        }
        float x = scrsize.x * paddingSide;
        // The ad box is paddingSide of the screen width wide, with a width to height ratio of
        // 1.47, and newY is its bottom edge.
        float h = x / 1.47f;

        float newY = posY - h;

        // With orthographicSize 5 and a 1920 pixel high screen, adH = 92.5 / 1000 * 1920 = 177.6
        // pixels.
        float adH = 92.5f / (bgsize.y * 100) * scrsize.y;

        // If the box would reach past the bottom, it is shrunk to end 20 pixels above it.
        if (newY <= 0)
        {

            h = posY - 20;
            x = h * 1.47f;
            newY = 20;
        }
        // Example on a 1080x1920 screen with paddingSide 0.8 and posY 700: h is about 587.76 and
        // newY is about 112.24, so the offset is 177.6 - 112.24, about 65.36.
        if (newY < adH)
        {
            offset = adH - newY;
        }
        return offset;

    }
    /// <summary>
    /// Uses the same size rule as getNativeAdWithBannerOffset, but clamps the bottom to 0 instead
    /// of 20 and ends by showing the ad.
    /// </summary>
    public static void showNativeAdConvertCoord(float y, float paddingSide, float orthographicSize, float limitBot = 0, bool isMidPivot = false, bool isScreenPos = true)
    {
        if (!getNativeLoaded())
        {
            return;
        }

        Vector2 bgsize = new Vector2(0, orthographicSize * 2);
        float ratioY = (orthographicSize + y) / bgsize.y;

        Vector2 scrsize = new Vector2(Screen.width, Screen.height);
        float posY = y;
        if (!isScreenPos)
        {
            posY = ratioY * scrsize.y;
        }
        float x = scrsize.x * paddingSide;
        float h = x / 1.47f;

        float newY = posY - h;
        if (newY < 0)
        {

            h = posY;
            x = h * 1.47f;
            newY = 0;
        }
        // With isMidPivot the y sent is the box's vertical centre, half its height above the
        // bottom edge.
        if (isMidPivot)
        {
            newY = newY + h / 2;
        }

        // A positive limitBot acts as a floor for the y sent; 0 or less disables it.
        if (limitBot > 0 && newY < limitBot)
        {
            newY = limitBot;
        }
        // Values are truncated to int, and -1 is passed as the x position.
        nativeAdShow((int)x, (int)h, -1, (int)newY);
    }

    /// <summary>
    /// 设置是否为noad
    /// </summary>
    /// <param name="noAd"></param>
    public static void RecordIsNoAd(bool noAd)
    {
        CallActivityFunction("recordIsNoAd", noAd);
    }

}
