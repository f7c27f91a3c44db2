/*
 * Runs the surrender flow as a coroutine of dialogs and waits. It first asks for confirmation
 * through the quit dialog, then tells the game mode about the surrender. Next it may show ads
 * based on a persisted quit counter, may offer a free-heart gift, and shows the lose dialog. A
 * retry that ends with health or unlimited life restarts the level in place. Any other outcome
 * waits for the scene's effect, hang and particle roots and the entity factory to empty, records
 * the surrender in the combat history and loads the level scene. OnDialogResult turns dialog
 * results into the flags that the waits poll, and it is subscribed only between OnStart and
 * OnFinish.
 */
using UnityEngine;
using System.Collections;
using SolneDex.Bubble.Dialog;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Play
{
    public class GameSurrenderCutScene : BaseGamePlayCutScene
    {
        GamePlayScene playScene;
        /// <summary>
        /// These flags are set by OnDialogResult and by the gift callbacks, and _cutScene polls
        /// them with WaitUntil. Each one must be cleared before the dialog it waits on is shown.
        /// </summary>
        bool _cancelQuit = false;
        bool _quitLevel = false;
        bool _retryLevel = false;
        bool _replenishmentDialogComplete = false;

        public override PlaySceneCutSceneManager.CutSceneType type
        {
            get
            {
                return PlaySceneCutSceneManager.CutSceneType.OnGameSurrender;
            }
        }

        public override void OnFinishSetup()
        {
            base.OnFinishSetup();
            playScene = GamePlayScene.Instance;
        }

        /// <summary>
        /// Maps dialog results onto flags. For the quit dialog, -1 sets _cancelQuit and any other
        /// code sets _quitLevel. For either lose dialog, -1 sets _retryLevel and any other code
        /// sets _quitLevel. Either replenishment dialog sets _replenishmentDialogComplete whatever
        /// its code. Other dialog types are ignored.
        /// </summary>
        void OnDialogResult(OnDialogResultEvent e)
        {
            if (e.type == DialogType.Type.QuitLevel)
            {
                if (e.resultCode == -1)
                {
                    _cancelQuit = true;
                }
                else
                {
                    _quitLevel = true;
                }
            }
            else if (e.type == DialogType.Type.Replenishment || e.type == DialogType.Type.LoseReplenishment)
            {
                _replenishmentDialogComplete = true;
            } else if (e.type== DialogType.Type.Lose || e.type ==DialogType.Type.SimpleLose)
            {
                if(e.resultCode == -1) // 개임패배 . 재함하시겠읍니까?
                {
                    _retryLevel = true;
                }
                else
                {
                    _quitLevel = true;
                }
            }
        }

        /// <summary>
        /// Clears the completion flag before publishing, so an earlier replenishment result cannot
        /// end the wait at once. It then shows the heart replenishment dialog priced in coins and
        /// blocks until either replenishment dialog reports back.
        /// </summary>
        private IEnumerator _showBuyHealthDlag()
        {
            _replenishmentDialogComplete = false;
            ReplenishmentPropsInfoList info = ResourceManager.Instance.getSalePropsInfo();
            Publish(new OnShowDialogUIEvent { dialogInfo = new ReplenishmentDialogInfo(info.getInfoByName(InventoryItemType.Name.Heart), true,
                DialogType.Type.Replenishment, PlayerProfile.ConsumeType.Coin, 0) });
            yield return new WaitUntil(() => _replenishmentDialogComplete);
        }

        /// <summary>
        /// Resets the quit and retry flags and subscribes for dialog results. OnFinish removes the
        /// same handler, so results that arrive outside a run are not seen.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            _cancelQuit = false;
            _quitLevel = false;
            _retryLevel = false;
            OnEvent<OnDialogResultEvent>().Subscribe(OnDialogResult);
        }

        protected override void OnFinish(bool stoppedEarly)
        {
            OnEvent<OnDialogResultEvent>().Unsubscribe(OnDialogResult);
            base.OnFinish(stoppedEarly);
        }

        /// <summary>
        /// Reads, increments and stores the QuitCount key in PlayerPrefs, which persists between
        /// sessions; with no stored key, the first call returns 1.
        /// </summary>
        int IncreaseQuitCount()
        {
            int new_count = PlayerPrefs.GetInt("QuitCount", 0) + 1;
            PlayerPrefs.SetInt("QuitCount", new_count);
            return new_count;
        }

        /// <summary>
        /// Deleting the key makes the next IncreaseQuitCount return 1 again.
        /// </summary>
        void ResetQuitCount()
        {
            PlayerPrefs.DeleteKey("QuitCount");
        }

        protected override IEnumerator _cutScene()
        {
            yield return new WaitForSeconds(0.1f);
            _quitLevel = false;
            Publish(new OnShowDialogUIEvent { dialogInfo = new QuitLevelDialogInfo() });
            yield return new WaitUntil(() => _quitLevel || _cancelQuit);
            // Only a quit-dialog result of -1, which sets _cancelQuit, carries on into the
            // surrender. Any other result sets _quitLevel, and the coroutine ends here.
            if(!_cancelQuit)
            {
                yield break;
            }

            playScene.gameMode.OnGameSurrender();
            AudioManager.Instance.StopMusic();
            UserProfileManager profileManager = SingletonMonoBehavior<UserProfileManager>.Instance;
            PlayerProfile player = profileManager.GetPlayer();
            // Both flags are cleared so that the gift wait and the lose-dialog wait below start
            // from false.
            _quitLevel = false;
            _retryLevel = false;

            int curLevel = LevelManagerService.Instance.getLastUnlockLevel();
            // Ads are skipped for no-ads players and while the last unlocked level is at or below NONE_AD_LEVEL.
            bool noAd = player.m_IsNoneAdsPlayer || !(curLevel > player.NONE_AD_LEVEL);
            // The quit counter only advances while ads are allowed. Counts 1 and 2 switch ads off
            // for this run. The third quit shows the start ad and deletes the key, so the next
            // quit counts 1 again. When that ad is shown, noAd stays false, so the lose ad and the
            // banner below also appear.
            if (!noAd)
            {
                int count = IncreaseQuitCount();
                bool has3Quit = count >= 3;
                Debug.Log("has3Quit = " + has3Quit);
                if (has3Quit)
                {
                    Debug.Log("Show Ad");
                    AN_VungleAdProxy.showGameAd(AN_VungleAdFlag.Start);
                    ResetQuitCount();
                }
                else
                    noAd = true;
            }

            bool enoughHeart = player.m_inventory.GetItemCount(InventoryItemType.Name.Heart) > 0;
            bool isUnlimited = player.m_playerUnlimitedLife.IsUnlimitedHealthMode;
            // With no hearts and no unlimited life, the heart gift may be offered for this level.
            // Its callback sets _quitLevel directly if the player has already rated, or only after
            // the rating dialog closes otherwise, and the wait lasts until then.
            if (!enoughHeart && !isUnlimited)
            {
                if(player.IsShowAwardHearthGift(curLevel))
                {
                    _quitLevel = false;
                    // show give a heart for you dialog
                    Publish(new OnShowDialogUIEvent
                    {
                        dialogInfo = new RewardHealthGiftDialogInfo(5, delegate (int requestCode, object data) {
                            if (!player.IsPlayerRated())
                            {
                                Publish(new OnShowDialogUIEvent
                                {
                                    dialogInfo = new EvaluateRateDialogInfo(delegate (int rc, object dt) {
                                        _quitLevel = true;
                                    })
                                });
                            }
                            else
                            {
                                _quitLevel = true;
                            }
                        }, isGameMode: true)
                    });
                    yield return new WaitUntil(() => _quitLevel);
                    // Cleared so that the gift step's flag is not taken as a quit answer to the
                    // lose dialog.
                    _quitLevel = false;
                }
            }

            Publish(new OnShowDialogUIEvent
            {
                dialogInfo = new LoseDialogInfo(level: PlaySceneSettings.Instance.levelIndex, isSimple: false)
            });
            // Only while ads remain on for this run: after half a second, the lose ad and the
            // banner are shown.
            if (!noAd)
            {
                yield return new WaitForSeconds(0.5f);

                AN_VungleAdProxy.showGameAd(AN_VungleAdFlag.Lose);
                AN_VungleAdProxy.showBanner();
            }
            // Through OnDialogResult, the lose dialog answers -1 for retry and any other code for
            // quit.
            yield return new WaitUntil(() => _quitLevel || _retryLevel);

            TutorialManager.Instance.StopAllTutorials();
            if (_retryLevel)
            {
                // A player out of hearts without unlimited life is shown the shop dialog, and the
                // coroutine waits for it before health is checked again.
                if (!player.m_playerUnlimitedLife.IsUnlimitedHealthMode && player.GetHealthCount() <= 0)
                {
                    yield return StartCoroutine(_showBuyHealthDlag());
                }

                // Health is read again after the shop. If the player still has none, control falls
                // through to the exit path below, just as after a quit.
                if (player.m_playerUnlimitedLife.IsUnlimitedHealthMode || player.GetHealthCount() > 0)
                {
                    AN_VungleAdProxy.hideBanner();

                    if (!player.m_playerUnlimitedLife.IsUnlimitedHealthMode)
                    { // exclude unlimited health mode
                        player.ConsumeHealth(1);
                    }

                    // The level reloads in place and the game mode is revived with Restart; the
                    // coroutine then ends without leaving the scene.
                    playScene.gameLevel.ReloadLevel();

                    playScene.gameMode.OnRevive(ReviveReason.Restart);

                    AudioManager.Instance.PlayMusic(MusicType.GamePlay);
                    yield break;
                }
            }

            // Exit path: the loading screen is shown, then OnGameExitEvent is published so that
            // listeners such as DragonLogic recycle their entities, followed by a one-second
            // pause.
            LoadingSceneService.Instance.ShowLoading(0.25f);
            yield return new WaitForSeconds(0.2f);

            playScene.Publish(new OnGameExitEvent());

            yield return new WaitForSeconds(1.0f);

            // remove all effect entity
            var effectRootTr = playScene.levelTransform.effectRoot.transform;
            // Each of the three roots is polled once per frame until it has no children, so a
            // child that is never removed keeps the coroutine waiting here.
            while (effectRootTr.childCount > 0)
            {
                yield return null;
            }

            var hangRootTr = playScene.levelTransform.hangRoot.transform;
            while (hangRootTr.childCount > 0)
            {
                yield return null;
            }

            var particleRootTr = playScene.levelTransform.particleRoot.transform;
            while (particleRootTr.childCount > 0)
            {
                yield return null;
            }

            // remove all bubble
            playScene.gameLevel.DestroyAllBubbles();

            var prefabFactory = BubbleEntityFactory.Instance;
            // After DestroyAllBubbles, waits until the entity factory reports no pending despawns
            // before recording the result and leaving the scene.
            while (prefabFactory.GetDespawnCount() > 0)
            {
                yield return null;
            }

            var ch = SingletonMonoBehavior<UserProfileManager>.Instance.GetPlayer().m_combatHistory;
            // Elapsed play time is stored as whole milliseconds: a start at 12.0 s and a surrender
            // at 95.25 s gives 83250.
            ch.AddCombatInfo(PlaySceneSettings.Instance.levelIndex, CombatHistory.ResultType.Surrent, (int)((Time.time - playScene.gameMode.m_startTime) * 1000.0f));
            ch.WriteToFile();

            // The level scene receives a Surrender result carrying only the level index; score and
            // stars are not set here.
            LevelSceneSettings settings = new LevelSceneSettings();
            settings.gamePlayResult = new GamePlayResult();
            settings.gamePlayResult.playStatus = GamePlayResultType.Surrender;
            settings.gamePlayResult.levelName = PlaySceneSettings.Instance.levelIndex;
            SceneManagerService.Instance.LoadScene(SceneInfo.Type.Level, settings, 0.0f);
        }
    }
}
