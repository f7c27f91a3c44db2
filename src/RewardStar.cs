/*
 * Status-bar entry that opens the challenge star reward dialog. Init caches the resource, profile
 * and level services that OnRewardStarsClicked uses, so Init must run first. A click plays a
 * button sound and gathers the total and already-received stars with the reward settings. It then
 * asks the status bar to show the dialog and sends a hide event.
 */
using SolneDex.Bubble;
using SolneDex.Bubble.Dialog;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using SolneDex.Bubble.Audio;

    public class RewardStar: StatusBarItem
    {

    public override StatusBar.ItemType itemType { get { return StatusBar.ItemType.REWARD_STARS; } }
    
    List<ChallengeGameStarsInfo> settingList;
    LevelManagerService levelManager;
    ResourceManager gameResourceManager;
    PlayerProfile playerProfile;
    public override void Init(StatusBar sb)
    {
        base.Init(sb);
        gameResourceManager = SingletonMonoBehavior<ResourceManager>.Instance;
        playerProfile = SingletonMonoBehavior<UserProfileManager>.Instance.GetPlayer();
        levelManager = SingletonMonoBehavior<LevelManagerService>.Instance;
    }
    /// <summary>
    /// Showing and hiding need no extra work for this item.
    /// </summary>
    public override void showBar()
	{
	}

	public override void hideBar()
	{
	}

    public void OnRewardStarsClicked()
	{
        SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);     
        // Settings are re-read on each click rather than cached in Init.
        settingList = gameResourceManager.getChallengeGameStarsInfo().challengeSettingList;
        int totalStars = levelManager.getTotalStars();

        int receivedStars = playerProfile.GetReceivedChallengeStar();
        ChallengeDialogInfo info = new ChallengeDialogInfo(totalStars,receivedStars, settingList);
        mStatusbar.sendStatusbarMessage(new OnShowDialogUIEvent(info));
        int featureFlag = 14;
        mStatusbar.sendStatusbarMessage(new OnStatusBarHidEvent() { featureFlag = featureFlag });
    }
    }
