/*
 * Drives a Facebook connect button. In hide mode the whole button fades in when logged out and
 * fades out when logged in. Otherwise the label switches between "Connect" and "Log out", and a
 * first-login reward badge and a gift icon are shown or hidden. A click subscribes to the
 * FacebookManager login callback and calls Connect. The callback refreshes the button, pays the
 * coin reward once on the first successful login, then unsubscribes. The stored "IsFirstLogin"
 * flag decides both whether the badge shows and whether the reward is paid.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using SolneDex;

using InventoryItemType = SolneDex.Bubble.InventoryItemType.Name;

public class FacebookLoginBtn : MonoBehaviour 
{
    public TextMeshProUGUI loginStatus;
    public Image loginReward;
    public CanvasGroup canvaGroup;
    public Image giftImage;
    public RectTransform rectTransform;   // only use when isHideMode

    int rewardCoin;
    /// <summary>
    /// Set on click and cleared only in OnLoginedFacebook, so clicks made while a login is pending
    /// add no second callback subscription.
    /// </summary>
    bool isConnecting;
    /// <summary>
    /// True while a fade tween runs; any fade requested meanwhile is dropped, not queued.
    /// </summary>
    bool isFading;

    public bool isHideMode;

    public void setupRewardCoin(int coin = 10)
    {
        rewardCoin = coin;
    }

    public void updateFacebookBtn(bool isLogined)
    {
		if (isHideMode)
		{
			showFacebookBtn(!isLogined);
		}
		else
		{
			loginStatus.text = (!isLogined) ? "Connect" : "Log out";
			if (loginReward != null) {
				bool isFirstLogin = SingletonMonoBehavior< SolneDex.GameDataService>.Instance.GetBool ("IsFirstLogin", true);
				// The badge shows only while logged out and the flag is still true; a flag never
				// stored reads as true.
				loginReward.gameObject.SetActive (isLogined ? false : isFirstLogin);
			}
			showGiftImage (!isLogined);
		}
    }

	// Use this for initialization
	void Start () 
	{			
        // Outside hide mode, showGiftImage needs a RectTransform to resize, so the button's own
        // transform is used when none was assigned.
        if (!isHideMode && rectTransform == null) 
        {
            rectTransform = GetComponent<RectTransform>();
        }
	}

    public void showGiftImage(bool isShow)
    {
        // Returning when the icon is already in the requested state means the width changes only
        // on a real toggle, so repeated calls don't keep widening the button.
        if (giftImage == null || rectTransform == null || giftImage.gameObject.activeSelf == isShow)
        {
            return;
        }

        // fix rectTransform size
        float giftImgSize = giftImage.sprite.bounds.size.x * 100;
        giftImgSize *= (isShow) ? 1 : -1;

        giftImage.gameObject.SetActive(isShow);
        Vector2 tmp = rectTransform.sizeDelta;
        rectTransform.sizeDelta = new Vector2(tmp.x + giftImgSize, tmp.y);
    }

    void showFacebookBtn(bool isShow)
    {
        FadeInOutImage(canvaGroup, isShow);
    }

    void FadeInOutImage(CanvasGroup canvasGroup, bool isIn, float time = 0.5f)
    {
        if (isFading)
        {
            return;
        }
        isFading = true;

        // A fade-in always starts from fully transparent; a fade-out starts from the current
        // alpha.
        canvasGroup.alpha = (isIn) ? 0 : canvasGroup.alpha;

        // The object is activated first so the tween is visible; a fade-out deactivates it again
        // only once the tween completes.
        gameObject.SetActive(true);
        canvasGroup.DOFade(((isIn) ? 1 : 0), time).OnComplete(() => 
            {
                if (!isIn)
                {
                    gameObject.SetActive(false);
                }
                isFading = false;
            }
        );
    }

    public void OnFacebookClicked()
    {
        if (isConnecting)
            return;

        SolneDex.Bubble.Audio.AudioManager.Instance.PlaySound(SolneDex.Bubble.Audio.SfxSoundType.Sfx_Generic_Button_1);
        isConnecting = true;
        var fb = SingletonMonoBehavior<FacebookManager>.Instance;
        // The handler is added before Connect so the result is caught, and OnLoginedFacebook
        // removes it again.
        fb.OnLoginCallback += OnLoginedFacebook;
        fb.Connect();
    }


    void OnLoginedFacebook(bool isLogined)
    {
        var fb = SingletonMonoBehavior<FacebookManager>.Instance;
        var inventory = SingletonMonoBehavior<SolneDex.Bubble.UserProfileManager>.Instance.GetPlayer().m_inventory;
        updateFacebookBtn(isLogined);
        bool isFirstLogin = SingletonMonoBehavior< SolneDex.GameDataService>.Instance.GetBool("IsFirstLogin", true); 
        // rewardCoin is 0 until setupRewardCoin is called, which skips the reward and leaves the
        // flag set. Only a successful login pays; clearing the flag limits the payout to once.
        if (isLogined && rewardCoin != 0 && isFirstLogin)
        {
            inventory.AddItem(InventoryItemType.Coin, rewardCoin);
            SingletonMonoBehavior<SolneDex.GameDataService>.Instance.SetBool("IsFirstLogin", false);
            if (loginReward != null)
            {
                loginReward.gameObject.SetActive(false);
            }

			SolneDex.Bubble.AN_GameAnalytics.ExtraBonus(rewardCoin, 4);
        }
        // Unsubscribing here keeps later clicks from stacking duplicate handlers, each of which
        // would run this method.
        fb.OnLoginCallback -= OnLoginedFacebook;
        isConnecting = false;
    }
}
