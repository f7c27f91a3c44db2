/*
 * Status-bar entry for the lucky roll. It stays hidden while IsFirstPassLuckyRollLevel is true and
 * follows the lucky-roll countdown while the bar is shown. A click opens the lucky roll dialog and
 * asks the status bar to hide. A spin counts as free whenever no countdown is running.
 */
using SolneDex.Bubble.Audio;
using TMPro;
using UnityEngine;
using SolneDex;
using SolneDex.Core;
using SolneDex.Bubble;
using SolneDex.Bubble.Dialog;

public class MinLuckyBoard : StatusBarItem
{
    public CountDownTimerBoard timeText;
    private bool isCountDownning = false;
    private bool isActived;
    private PlayerProfile playerProfile;
    private LocalPushManager localPushManager;
    void Awake()
    {

    }

    public override StatusBar.ItemType itemType
    {
        get
        {
            return StatusBar.ItemType.MIN_LUCKY_ROLL;
        }
    }

    public override void Init(StatusBar sb)
    {
        base.Init(sb);
        playerProfile = UserProfileManager.Instance.GetPlayer();
        localPushManager = LocalPushManager.Instance;
        gameObject.SetActive(!playerProfile.IsFirstPassLuckyRollLevel());
        isCountDownning = false;
    }

    public override void showBar()
    {
        gameObject.SetActive(!playerProfile.IsFirstPassLuckyRollLevel());
        // showBar and hideBar have to be called in pairs, since each showBar adds another
        // subscription and only hideBar removes one.
        localPushManager.OnLuckyRollCountDownUpdate += OnCountDownUpdate;
    }

    public override void hideBar()
    {
        localPushManager.OnLuckyRollCountDownUpdate -= OnCountDownUpdate;
    }

    private void OnCountDownUpdate(long second)
    {
        // Any positive number of remaining seconds means the free spin is on cooldown. Zero or
        // less marks it as free and hides the timer.
        isCountDownning = second > 0;
        if (timeText != null)
        {
            timeText.gameObject.SetActive(isCountDownning);
            timeText.updateUI((int)second);
        }
    }

    public void OnLuckBoardClicked()
    {
        AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
        LuckyRollManager levelLuckyRm = LevelScene.Instance.levelGame.luckyRollManager;
        // With no countdown running, the stored spin cost is reset to the player's starting cost,
        // so the doubling from paid spins starts over.
        if (!isCountDownning)
        {
            GameDataService.Instance.SetInt("LuckRollConSume", playerProfile.m_LuckyRollCoinStart);
        }
        int conSumeBase = GameDataService.Instance.GetInt("LuckRollConSume", playerProfile.m_LuckyRollCoinStart);
        LuckyRollDialogInfor dialogInfo = new LuckyRollDialogInfor(levelLuckyRm, !isCountDownning, conSumeBase);
        mStatusbar.sendStatusbarMessage(new OnShowDialogUIEvent(dialogInfo));
        int hideFlag = 14;
        mStatusbar.sendStatusbarMessage(new OnStatusBarHidEvent() { featureFlag = hideFlag });
    }
}
