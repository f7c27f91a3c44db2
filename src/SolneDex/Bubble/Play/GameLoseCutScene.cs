/*
 * Runs the sequence after a lost level: wait for hanging bubbles and particles to clear, then
 * optionally offer a heart gift, then a free video or a replenishment purchase. If either grants a
 * revive, play continues with extra bubbles. Otherwise the loss is recorded and ads may show. The
 * lose dialog then leads to a retry that spends a heart, or to leaving for the Level scene.
 * OnDialogResult, subscribed in OnStart and removed in OnFinish, sets the flags that the
 * coroutines poll each frame.
 */
using System;
using UnityEngine;
using System.Collections;
using SolneDex.Bubble.Dialog;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Play
{
    public class GameLoseCutScene : BaseGamePlayCutScene
    {
        GamePlayScene playScene;
        /// <summary>
        /// Each flag below is set by OnDialogResult or a dialog callback and polled by a coroutine,
        /// which clears it before publishing its dialog.
        /// </summary>
        bool _replenishmentDialogComplete;

        bool _retryLevel;
        bool _quitLevel;

        bool _freeVideoDialogOver;
        bool _freeVideoOk;

        /// <summary>
        /// Set when a replenishment dialog or a watched free video grants a revive; it decides
        /// between continuing the level and losing it.
        /// </summary>
        bool _usedHasReplenishment;

        public override PlaySceneCutSceneManager.CutSceneType type { get { return PlaySceneCutSceneManager.CutSceneType.OnGameLose; } }

        public override void OnFinishSetup()
        {
            base.OnFinishSetup();
            playScene = GamePlayScene.Instance;
        }

        void OnDialogResult(OnDialogResultEvent e)
        {
            // Both replenishment dialog types end the same wait, and only result code -1 also sets
            // _usedHasReplenishment.
            if (e.type == DialogType.Type.Replenishment || e.type == DialogType.Type.LoseReplenishment)
            {
                _replenishmentDialogComplete = true;

                if (e.resultCode == -1)
	            {
                    _usedHasReplenishment = true;
	            }
            }
            else if(e.type == DialogType.Type.Lose || e.type == DialogType.Type.SimpleLose)
            {
                // For either lose dialog, -1 sets _retryLevel and any other code sets _quitLevel,
                // so every answer ends the wait in _cutScene.
                if (e.resultCode == -1)
	            {
                    _retryLevel = true;
	            }
                else
                {
                    _quitLevel = true;
                }
            }
            else if (e.type == DialogType.Type.FreeVideoAds)
            {
                _freeVideoDialogOver = true;
                if (e.resultCode == -1)
	            {
                    _freeVideoOk = true;
	            }
            }
        }

        IEnumerator _showFreeVideoOrReplenishment()
        {
            _freeVideoDialogOver = false;
            _freeVideoOk = false;

            CombatHistory ch = UserProfileManager.Instance.GetPlayer().m_combatHistory;
            // GetContinueResult plus this game's revive count must reach 2; for example, 1 + 1
            // qualifies and 1 + 0 does not.
            bool loseMoreThan3 = ch.GetContinueResult(CombatHistory.ResultType.Lose, 3) + playScene.gameMode.m_playerReviveCount
                >= 2;

            Debug.Log("AN_VungleAdProxy.getVideoAdAvailable () = " + AN_VungleAdProxy.getVideoAdAvailable());
            GameDataService dataService = GameDataService.Instance;
            PlayerProfile player = UserProfileManager.Instance.GetPlayer();
            int lastShow = dataService.GetInt(GameDataService.Keys.LastShowFreeVideoPlayCount, 0);
            int curCount = player.GetPlayCount();
            // The video offer needs at least 3 plays since the last offer, the condition above and
            // an available video; for example, an offer at play 10 allows the next from play 13.
            if (curCount - lastShow >= 3 && loseMoreThan3 && AN_VungleAdProxy.getVideoAdAvailable())
            {
                // The play count is saved before the dialog shows, so the spacing counts from
                // offers, not from watched videos.
                dataService.SetInt(GameDataService.Keys.LastShowFreeVideoPlayCount, curCount);
                Publish<OnShowDialogUIEvent>(new OnShowDialogUIEvent { dialogInfo = new FreeVideoAdsDialogInfor(15) });

                while (!_freeVideoDialogOver)
	            {
                    yield return null;
	            }

                // Declining ends the coroutine with no revive; accepting when no video is
                // available any more falls through to the replenishment dialog.
                if (_freeVideoOk)
	            {
                    if (AN_VungleAdProxy.getVideoAdAvailable())
	                {
                        bool ok = false;
                        // The callback only marks completion, and reaching it always counts as a
                        // revive.
                        AN_VungleAdProxy.freeAd(() => {
                            ok = true;
                        });
                        while (!ok)
	                    {
                            yield return null;
	                    }
                        _usedHasReplenishment = true;
                        yield break;
	                }
	            }
                else
                {
                    yield break;
                }
            }

            yield return this.StartCoroutine(_showReplenishment());

        }

        IEnumerator _showReplenishment()
        {
            _replenishmentDialogComplete = false;
            ReplenishmentPropsInfoList info = ResourceManager.Instance.getSalePropsInfo();
            PlayerProfile.ConsumeType consumeType = UserProfileManager.Instance.GetPlayer().getNextConsumeType();
            // Built from the sale props and the player's next consume type; only a result for this
            // dialog type, through OnDialogResult, ends the wait.
            Publish<OnShowDialogUIEvent>(new OnShowDialogUIEvent { dialogInfo = new ReplenishmentDialogInfo(info.getFiledReplenishmentProps(), true, DialogType.Type.LoseReplenishment, consumeType) });

            while (!_replenishmentDialogComplete)
            {
                yield return null;
            }
        }

        IEnumerator _showBuyHealthDlag()
        {
            // Uses the same completion flag as the replenishment dialog, so the two must not be
            // shown at once.
            _replenishmentDialogComplete = false;
            ReplenishmentPropsInfoList info = ResourceManager.Instance.getSalePropsInfo();
            Publish<OnShowDialogUIEvent>(new OnShowDialogUIEvent { dialogInfo = new ReplenishmentDialogInfo(info.getInfoByName(InventoryItemType.Name.Heart), true) });

            while (!_replenishmentDialogComplete)
            {
                yield return null;
            }
        }

        protected override void OnStart()
        {
            // Clears every answer flag before subscribing, so nothing carries over from a previous
            // run.
            _replenishmentDialogComplete = false;

            _retryLevel = false;
            _quitLevel = false;

            _freeVideoDialogOver = false;
            _freeVideoOk = false;

            _usedHasReplenishment = false;

            this.OnEvent<OnDialogResultEvent>().Subscribe(OnDialogResult);
            base.OnStart();
        }

        protected override void OnFinish(bool stoppedEarly)
        {
            // Matches the subscribe in OnStart, and also runs when the cut scene is stopped early.
            this.OnEvent<OnDialogResultEvent>().Unsubscribe(OnDialogResult);
            base.OnFinish(stoppedEarly);
        }

        protected override IEnumerator _cutScene()
        {
            yield return null;

            Transform hangRootTr = playScene.levelTransform.hangRoot.transform;
            // Polls until the hang and particle roots are empty; a child that never leaves keeps
            // the scene waiting here.
            while (hangRootTr.childCount > 0)
            {
                yield return null;
            }

            Transform particleRootTr = playScene.levelTransform.particleRoot.transform;
            while (particleRootTr.childCount > 0)
            {
                yield return null;
            }

            UserProfileManager profileManager = UserProfileManager.Instance;
            PlayerProfile player = profileManager.GetPlayer();
            int curLevel = LevelManagerService.Instance.getLastUnlockLevel();
            bool enoughHeart = player.m_inventory.GetItemCount(InventoryItemType.Name.Heart) > 0;
            bool isUnlimited = player.m_playerUnlimitedLife.IsUnlimitedHealthMode;
            // The heart gift is offered only with no hearts, no unlimited mode, and
            // IsShowAwardHearthGift true for the last unlocked level.
            if (!enoughHeart && !isUnlimited && player.IsShowAwardHearthGift(curLevel))
            {
                _quitLevel = false;
                // The callback sets _quitLevel directly for a player who has rated, or after a
                // rating dialog closes; the flag serves here only as a done signal and is cleared
                // afterwards.
                Publish<OnShowDialogUIEvent>(new OnShowDialogUIEvent { dialogInfo = new RewardHealthGiftDialogInfo(5, (requestCode, data) => {
                    if (!player.IsPlayerRated())
                    {
                        Publish<OnShowDialogUIEvent>(new OnShowDialogUIEvent { dialogInfo = new EvaluateRateDialogInfo((rc, dt) => {
                            _quitLevel = true;
                        })});
                    }
                    else
                    {
                        _quitLevel = true;
                    }

                }, true)});

                while (!_quitLevel)
                {
                    yield return null;
                }

                _quitLevel = false;
            }

            _usedHasReplenishment = false;
            yield return this.StartCoroutine(_showFreeVideoOrReplenishment());

            // A revive keeps the level running: the mode records it, the shooter gets one lava and
            // four regular bubbles, and the menu buttons are released.
            if (_usedHasReplenishment)
            {
                playScene.gameMode.OnRevive(ReviveReason.Replenishment);
                playScene.bubbleShooter.OnDropBubble(ReplenishmentReason.Replenishment, BubbleType.Type.LavaBubble, 1);
                playScene.bubbleShooter.OnDropBubble(ReplenishmentReason.Replenishment, BubbleType.Type.RegularBubble, 4);
                Publish<SystemBarCmdCtrMenuBtn>(new SystemBarCmdCtrMenuBtn(false));
                Publish<SystemBarCmdLockMenuBtn>(new SystemBarCmdLockMenuBtn(false));
            }
            else
            {
                SingletonMonoBehavior<AudioManager>.Instance.StopMusic();

                CombatHistory ch = player.m_combatHistory;

                // Records the loss with elapsed time in milliseconds; for example, 42.5 s since
                // m_startTime is stored as 42500.
                ch.AddCombatInfo(PlaySceneSettings.Instance.levelIndex,
                    CombatHistory.ResultType.Lose, (int)((Time.time - playScene.gameMode.m_startTime) * 1000f));

                ch.WriteToFile();

                // No ads for ad-free players or at or below NONE_AD_LEVEL; for example, with
                // NONE_AD_LEVEL 10, level 10 shows none and level 11 may.
                bool noAd = player.m_IsNoneAdsPlayer || !(curLevel > player.NONE_AD_LEVEL);
                // forcedNoAd keeps only this first decision, while noAd can also become true below
                // when the spacing rule fails.
                bool forcedNoAd = noAd;

                bool isOverTimes = false;
                bool isSimpleDialog = false;

                if (!noAd)
                {
                    bool has3Lose = player.m_combatHistory.HasContinueResult(CombatHistory.ResultType.Lose, 3, CombatHistory.ResultType.Surrent);
                    Debug.Log("has3Lose = " + has3Lose);
                    int lastShow = GameDataService.Instance.GetInt(GameDataService.Keys.LastShowAdPlayCount, 0);
                    int curCount = player.GetPlayCount();
                    Debug.LogFormat("last count={0}, cur count={1}",lastShow,curCount);
                    // The start ad needs HasContinueResult true and at least 3 plays since the
                    // last one; isOverTimes then passes that fact to NeedShowNativeAd.
                    if (has3Lose && curCount - lastShow >= 3)
                    {
                        Debug.Log("Show Ad");
                        AN_VungleAdProxy.showGameAd(AN_VungleAdFlag.Start);
                        GameDataService.Instance.SetInt(GameDataService.Keys.LastShowAdPlayCount, curCount);
                        isOverTimes = true;
                    }
                    else
                    {
                        noAd = true;
                    }
                }

                // Cleared right before the lose dialog, so only its answer ends the wait below.
                _quitLevel = false;
                _retryLevel = false;

                var camera = GamePlayScene.Instance.mainCamera;

                if (!forcedNoAd)
                {
                    isSimpleDialog = AN_VungleAdProxy.NeedShowNativeAd(isOverTimes);
                }

                Publish<OnShowDialogUIEvent>(new OnShowDialogUIEvent { dialogInfo = new LoseDialogInfo(PlaySceneSettings.Instance.levelIndex, isSimpleDialog, camera) });

                if (!noAd)
                {
                    // The lose ad follows the dialog by half a second, and the banner is skipped
                    // when the simple dialog is used.
                    yield return new WaitForSeconds(0.5f);

                    AN_VungleAdProxy.showGameAd(AN_VungleAdFlag.Lose);
                    if (!isSimpleDialog)
                    {
                        AN_VungleAdProxy.showBanner();
                    }
                }

                while (!_quitLevel && !_retryLevel)
                {
                    yield return null;
                }

                if (_retryLevel)
                {
                    // The buy-heart dialog runs only outside unlimited mode with no hearts; if
                    // hearts are still zero afterwards, the flow falls through to leaving the
                    // level.
                    if (!player.m_playerUnlimitedLife.IsUnlimitedHealthMode)
	                {
                        if (player.GetHealthCount() <= 0)
	                    {
                            yield return StartCoroutine(_showBuyHealthDlag());
	                    }
	                }

                    if (player.m_playerUnlimitedLife.IsUnlimitedHealthMode ||
                        player.GetHealthCount() > 0)
                    {
                        AN_VungleAdProxy.hideBanner();
                        if (!player.m_playerUnlimitedLife.IsUnlimitedHealthMode)
                        {
                            // A heart is spent only outside unlimited mode, and then the level
                            // reloads in place.
                            player.ConsumeHealth(1);
                        }
                        playScene.gameLevel.ReloadLevel();
                        playScene.gameMode.OnRevive(ReviveReason.Restart);

                        SingletonMonoBehavior<AudioManager>.Instance.PlayMusic(MusicType.GamePlay);
                        yield break;
                    }
                }

                // To leave, it shows loading, lets effects finish, publishes exit, destroys
                // bubbles and waits for every despawn, then loads the Level scene with a Lost
                // result.
                SingletonMonoBehavior<LoadingSceneService>.Instance.ShowLoading(0.25f);
                yield return new WaitForSeconds(0.2f);
                Transform effectRootTr = playScene.levelTransform.effectRoot.transform;
                while (effectRootTr.childCount > 0)
                {
                    yield return null;
                }
                playScene.Publish(new OnGameExitEvent());
                playScene.gameLevel.DestroyAllBubbles();
                BubbleEntityFactory prefabFactory = BubbleEntityFactory.Instance;
                while (prefabFactory.GetDespawnCount() > 0)
                {
                    yield return null;
                }

                AN_GameAnalytics.FailLevel(PlaySceneSettings.Instance.levelIndex);

                LevelSceneSettings settings = new LevelSceneSettings();
                settings.gamePlayResult = new GamePlayResult();
                settings.gamePlayResult.playStatus = GamePlayResultType.Lost;
                settings.gamePlayResult.levelName = PlaySceneSettings.Instance.levelIndex;

                SceneManagerService.Instance.LoadScene(SceneInfo.Type.Level, settings);
            }
        }
    }
}
