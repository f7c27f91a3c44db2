/*
 * Runs the win flow as a coroutine. It waits until the grid is down to a single empty row and the
 * effect, hang and particle roots are empty, running the bubble fountain in between when shots
 * remain in the shooter queue. It then records the victory, decides on ads from the win streak and
 * the plays since the last ad, shows the win dialog and restores one heart. Once a Win or
 * SimpleWin result arrives, it clears the board, waits for pending despawns, reports the pass to
 * analytics and loads the level scene with the score and stars.
 */
using System;
using System.Collections;
using UnityEngine;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Play
{
    public class GameWinCutScene : BaseGamePlayCutScene
    {
        GamePlayScene playScene;
        /// <summary>
        /// Set by OnDialogResult on any Win or SimpleWin result, whatever its code; the final wait
        /// polls it.
        /// </summary>
        bool _nextLevel = false;
        public override PlaySceneCutSceneManager.CutSceneType type
        {
            get
            {
                return PlaySceneCutSceneManager.CutSceneType.OnGameWin;
            }
        }

        public override void OnFinishSetup()
        {
            base.OnFinishSetup();
            playScene = GamePlayScene.Instance;
        }

        private void OnDialogResult(SolneDex.Bubble.Dialog.OnDialogResultEvent e)
        {
            if (e.type == SolneDex.Bubble.Dialog.DialogType.Type.Win || e.type == SolneDex.Bubble.Dialog.DialogType.Type.SimpleWin)
            {
                _nextLevel = true;
            }
        }

        protected override IEnumerator _cutScene()
        {
            GridList<BubbleItem> gridList = playScene.gameLevel.levelData.gridList;

            //remove bubbles ,only one line left (full of "empty")
            while (gridList.RowCount > 1)
            {
                //remove in progress
                yield return null;
            }

            // With one row left, polls until that row holds no items. If the row count drops to 0
            // instead, the loop ends at once.
            while (gridList.RowCount == 1)
            {
                if (gridList.FirstRow.Count != 0)
                {
                    //remove in progress
                    yield return null;
                }
                else
                {
                    break;
                }
            }

            playScene.bubbleCollector.ShowScoreIndicator(5.0f, true);

            var hangRootTr = playScene.levelTransform.hangRoot.transform;

            yield return new WaitForSeconds(0.5f);
            var effectRootTr = playScene.levelTransform.effectRoot.transform;

            while (effectRootTr.childCount > 0)
            {
                yield return null;
            }

            // Only when shots are left in the queue: after half a second, ammo probabilities are
            // reset from the colours used and the fountain runs. One frame passes before IsRunning
            // is first checked.
            if (playScene.bubbleShooter.GetBubbleQueueCount() > 0)
            {
                yield return new WaitForSeconds(0.5f);
                playScene.bubbleShooter.ResetAmmoProbabilityFromUsedColor();
                var bubbleFountain = playScene.bubbleFountain;
                bubbleFountain.StartFountain();
                yield return null;
                while (bubbleFountain.IsRunning)
                {
                    yield return null;
                }

            }

            // The hang and particle roots are checked after the fountain, so anything added to
            // them while it ran must also be gone before the victory is recorded.
            while (hangRootTr.childCount > 0)
            {
                yield return null;
            }

            var particleRootTr = playScene.levelTransform.particleRoot.transform;

            while (particleRootTr.childCount > 0)
            {
                yield return null;
            }

            UserProfileManager profileManager = SingletonMonoBehavior<UserProfileManager>.Instance;
            var player = profileManager.GetPlayer();
            var ch = player.m_combatHistory;
            int curLevel = LevelManagerService.Instance.getLastUnlockLevel();

            // Elapsed time is stored as whole milliseconds: a start at 3.5 s and a win at 63.5 s
            // gives 60000.
            ch.AddCombatInfo(PlaySceneSettings.Instance.levelIndex, CombatHistory.ResultType.Victory, (int)((Time.time - playScene.gameMode.m_startTime) * 1000.0f));
            ch.WriteToFile();

            // Ads are off for no-ads players, or while the last unlocked level is at or below
            // NONE_AD_LEVEL. forcedNoAd keeps that value before the win-streak check can also
            // switch ads off.
            bool noAd = player.m_IsNoneAdsPlayer || !(curLevel > player.NONE_AD_LEVEL);
            bool forcedNoAd = noAd;
            bool isOverTimes = false;
            bool isSimpleDialog = false;
            if (!noAd)
            {
                bool has3Win = player.m_combatHistory.HasContinueResult(CombatHistory.ResultType.Victory, 3, CombatHistory.ResultType.Surrent);
                Debug.Log("has3Win = " + has3Win);
                int lastShow = GameDataService.Instance.GetInt(GameDataService.Keys.LastShowAdPlayCount, 0);
                int curCount = player.GetPlayCount();
                Debug.LogFormat("last count={0}, cur count={1}", lastShow, curCount);
                // A start ad needs the win-streak check plus at least three plays since the last
                // ad. With LastShowAdPlayCount at 7, a play count of 10 qualifies and 9 does not.
                // Showing the ad stores the current count and sets isOverTimes; otherwise noAd
                // turns on for this run.
                if (has3Win && curCount - lastShow >= 3)
                {
                    Debug.Log("Show Ad");
                    AN_VungleAdProxy.showGameAd(AN_VungleAdFlag.Start);
                    GameDataService.Instance.SetInt(GameDataService.Keys.LastShowAdPlayCount, curCount);
                    isOverTimes = true;
                }
                else
                    noAd = true;
            }

            var camera = GamePlayScene.Instance.mainCamera;
            // The native-ad check that picks the simple dialog runs whenever ads were not forced
            // off, even when the counter rules switched noAd on.
            if (!forcedNoAd) {
                isSimpleDialog = AN_VungleAdProxy.NeedShowNativeAd(isOverTimes);
            }

            // The flag is cleared and the handler subscribed before the dialog is published, so
            // its result cannot be missed.
            _nextLevel = false;
            OnEvent<SolneDex.Bubble.Dialog.OnDialogResultEvent>().Subscribe(OnDialogResult);
            Publish(new OnShowDialogUIEvent
            {
                dialogInfo = new SolneDex.Bubble.Dialog.WinDialogInfo(level: PlaySceneSettings.Instance.levelIndex, star: playScene.playSceneUI.uiProgressBar.GetNumStarReached(),
                score: playScene.scoreManager.Score, camera: camera, isSimple: isSimpleDialog)
            });
            if(!noAd)
            {
                yield return new WaitForSeconds(0.5f);
                AN_VungleAdProxy.showGameAd(AN_VungleAdFlag.Lose);
                // The banner is skipped when the simple dialog is shown.
                if (!isSimpleDialog)
                {
                    AN_VungleAdProxy.showBanner();
                }
            }
            AudioManager.Instance.StopMusic();
            // One heart is restored before the player answers the dialog.
            player.RestoreHealth(1);

            yield return new WaitUntil(() => _nextLevel);
            OnEvent<SolneDex.Bubble.Dialog.OnDialogResultEvent>().Unsubscribe(OnDialogResult);

            LoadingSceneService.Instance.ShowLoading(0.25f);
            yield return new WaitForSeconds(0.5f);

            // Listeners of OnGameExitEvent, such as DragonLogic, get to recycle their entities
            // before the bubbles are destroyed.
            playScene.Publish(new OnGameExitEvent());

            // remove all bubble
            playScene.gameLevel.DestroyAllBubbles();

            var prefabFactory = BubbleEntityFactory.Instance;
            while (prefabFactory.GetDespawnCount() > 0)
            {
                yield return null;
            }
            AN_GameAnalytics.PassLevel(PlaySceneSettings.Instance.levelIndex);
            // Unlike the surrender path, the win result carries the score and star count as well
            // as the level index.
            LevelSceneSettings settings = new LevelSceneSettings();
            settings.gamePlayResult = new GamePlayResult();
            settings.gamePlayResult.playStatus = GamePlayResultType.Win;
            settings.gamePlayResult.score = playScene.scoreManager.Score;
            settings.gamePlayResult.levelName = PlaySceneSettings.Instance.levelIndex;
            settings.gamePlayResult.stars = playScene.playSceneUI.uiProgressBar.GetNumStarReached();
            SceneManagerService.Instance.LoadScene(SceneInfo.Type.Level, settings, 0.0f);
        }
    }
}
