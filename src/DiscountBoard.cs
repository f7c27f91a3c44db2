/*
 * Status bar countdown badge for a discount offer. Init shows it only while the push manager
 * reports a running discount countdown, and it listens for dialog results. showBar hooks the
 * per-second countdown callback and hideBar drops it. The callback hides the badge at zero and
 * otherwise shows it and updates the timer text. A tap opens the discount dialog for the player's
 * discount level and sends a status bar hide message.
 */
using SolneDex.Bubble.Dialog;
using SolneDex.Core;

public class DiscountBoard : SolneDex.Bubble.StatusBarItem
{
    public CountDownTimerBoard timeText;

    private DiscountBillingInfo discountInfo;

    private LocalPushManager localPushManager;

    private SolneDex.Bubble.PlayerProfile playerProfile;

    private bool isDiscount = false;

    public int DelayTime = 2;

    public override SolneDex.Bubble.StatusBar.ItemType itemType
    {
        get
        {
            return SolneDex.Bubble.StatusBar.ItemType.DISCOUNT;
        }
    }

    public override void Init(SolneDex.Bubble.StatusBar sb)
    {
        base.Init(sb);
        discountInfo = SingletonMonoBehavior<SolneDex.Bubble.ResourceManager>.Instance.getDiscountInfo();
        localPushManager = SingletonMonoBehavior<SolneDex.Core.LocalPushManager>.Instance;
        playerProfile = SingletonMonoBehavior<SolneDex.Bubble.UserProfileManager>.Instance.GetPlayer();
        gameObject.SetActive(localPushManager.isDiscountCountDownning);
        sb.registerCommand<OnDialogResultEvent>(onDialogResultHandler);

    }

    void onDialogResultHandler(OnDialogResultEvent e)
    {
        if(e.type == DialogType.Type.DiscountDialog)
        {
            // A result code of -1 from the discount dialog hides the badge; other codes and other
            // dialogs leave it as it is.
            if (e.resultCode == -1)
            {
                gameObject.SetActive(false);
            }
        }
       
     
    }

    public override void showBar()
    {
        // Only an active badge hooks the countdown, and the assignment replaces any earlier
        // handler rather than adding one.
        if (gameObject.activeSelf)
        {
            localPushManager.OnDisCountCountDownUpdate = OnCountDownUpdate;
        }
    }

    public override void hideBar()
    {
        localPushManager.OnDisCountCountDownUpdate = null;
    }

    void OnCountDownUpdate(long second)
    {
        // Unity's overloaded equality treats a destroyed object as null, so a tick arriving after
        // destruction is dropped.
        if (gameObject == null)
        {
            return;
        }
        if (second == 0)
        {
            gameObject.SetActive(false);
            isDiscount = false;
        }
        else
        {
            isDiscount = true;
            gameObject.SetActive(true);
            if (timeText != null)
            {
                timeText.updateUI((int)second);
            }
        }
    }

    public void OnDiscountBoardClicked()
    {

        SingletonMonoBehavior<SolneDex.Bubble.Audio.AudioManager>.Instance.PlaySound(
            SolneDex.Bubble.Audio.SfxSoundType.Sfx_Generic_Button_1);

        // m_PlayerDiscountLevel is used as 1-based: level 1 picks billingItemList[0], and a level
        // of 0 or past the list's end throws.
        DiscountDialogInfo dialogInfo=  new DiscountDialogInfo(discountInfo.billingItemList[playerProfile.m_PlayerDiscountLevel - 1], false);

        this.mStatusbar.sendStatusbarMessage(new OnShowDialogUIEvent(dialogInfo));

        int hideFeatureFlag = 14;
        this.mStatusbar.sendStatusbarMessage(new OnStatusBarHidEvent() { featureFlag = hideFeatureFlag });
    }

}
