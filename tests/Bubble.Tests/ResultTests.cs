/*
 * Plays levels to their end and checks the result flow: win, running out of bubbles with the
 * refill offer, surrender through the back menu, and the result as the map stores it. Each test
 * starts on a fresh folder, opens the map with OpenMap, which can unlock levels beyond the first,
 * and starts a level with PlayLevel. Wins are forced by ClearTheRoof, which places bubbles
 * straight into the grid, and losses by ShootAll, which empties the queue with real taps. RunUntil
 * and timed waits let dialogs and scene loads finish before asserting. The last test feeds made-up
 * results into the level scene to check how the map keeps best scores and unlocks.
 */
using System;
using System.IO;
using System.Linq;
using BubbleHost;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Dialog;
using SolneDex.Bubble.Play;
using TMPro;
using UnityEngine;
using Xunit;

namespace Bubble.Tests
{
    /// <summary>
    /// The end of a level: win, lose with the revive offers, surrender, and the result back on the
    /// map (jobs 11 to 13).
    /// </summary>
    public class ResultTests
    {
        /// <summary>
        /// Levels 2 through lastOpenLevel are unlocked before the menu, so the map shows them; the
        /// default of 1 unlocks nothing.
        /// </summary>
        private static void OpenMap(string folder, int lastOpenLevel = 1)
        {
            Game.Start(folder);
            for (int level = 2; level <= lastOpenLevel; level++)
            {
                LevelManagerService.Instance.unlockLevel(level);
            }
            Commands.Run("click PlayButton");
            Commands.Run("wait 2");
            Commands.Run("click StoryLineDone");
            Commands.Run("click LoginFacebookClose");
        }

        /// <summary>
        /// The six-second wait covers entering the level, and IsPlayerCanPlay confirms the board
        /// accepts shots before the scene is returned.
        /// </summary>
        private static GamePlayScene PlayLevel(int level = 1)
        {
            Commands.Run("click level" + level);
            Commands.Run("click StartPlay");
            Commands.Run("wait 6");
            Assert.True(GamePlayScene.Instance.IsPlayerCanPlay);
            return GamePlayScene.Instance;
        }

        private static DialogType.Type TopDialog()
        {
            return UnityEngine.Object.FindObjectOfType<DialogManager>().getVisibleDialogType();
        }

        private static string Text(string name)
        {
            return GameObject.Find(name).GetComponent<TMP_Text>().text;
        }

        private static PlayerProfile Player()
        {
            return UserProfileManager.Instance.GetPlayer();
        }

        private static LevelStatus Level(int level)
        {
            return LevelManagerService.Instance.getLevelStatus(level);
        }

        /// <summary>
        /// Each shot is a pointer down and up at screen point (360, 900); the final two-second wait
        /// lets the last bubbles settle.
        /// </summary>
        private static void ShootAll(int shots)
        {
            for (int i = 0; i < shots; i++)
            {
                Commands.Run("down 360 900");
                Commands.Run("up 360 900");
            }
            Commands.Run("wait 2");
        }

        /// <summary>
        /// Steps 60 frames per second of simulated time, so 30 seconds allows up to 1800 frames,
        /// and stops early once done holds.
        /// </summary>
        private static void RunUntil(Func<bool> done, float seconds)
        {
            for (int frame = 0; frame < seconds * 60 && !done(); frame++)
            {
                StandIn.Step();
            }
            Assert.True(done(), "timed out");
        }

        /// <summary>
        /// Lands a bubble of the lowest plain bubble's colour in a free cell under it, as a shot
        /// would: pairs pop and singles become pairs, so the board is worked away upwards until
        /// the roof opens or the ghost is freed.
        /// </summary>
        private static void ClearTheRoof(GamePlayScene scene)
        {
            // At most 60 placements, stopping as soon as the level target is acquired.
            for (int i = 0; i < 60 && !scene.gameMode.m_gamePlayTarget.isTargetAcquired; i++)
            {
                // The smallest Y is the lowest row; among equal rows, OrderBy keeps list order, so
                // the earlier bubble wins.
                BubbleLogicEntity lowest = scene.gameLevel.m_bubbleLists.Where(b => b.m_isAttachedToGrid && b.m_bubbleType == BubbleType.Type.RegularBubble)
                    .OrderBy(b => b.m_bubbleDef.hexPoint.Y).First();
                // The south-west neighbour is tried before the south-east one, and the first cell
                // with no item is used.
                HexPoint under = new[] { HexPoint.SouthWest, HexPoint.SouthEast }.Select(d => lowest.m_bubbleDef.hexPoint + d)
                    .First(p => scene.gameLevel.levelData.GetLevelItemInfo(p) == null);
                BubbleLogicEntity ammo = scene.bubbleShooter.InstanceBubbleAmmo(lowest.m_typeColor);
                // The bubble is attached as if shot upward with no hit bubble; two seconds let
                // pops and drops finish.
                scene.bubbleMananger.AttachPlayerBubbleToGrid(ammo, under, null, Vector2.up);
                StandIn.RunSeconds(2);
            }
        }

        [Fact]
        public void WinningShowsStarsAndScoreAndContinueSavesThemUnlocksTheNextLevelAndWalksTheAvatarThere()
        {
            string folder = TestData.NewFolder();
            OpenMap(folder);
            GamePlayScene scene = PlayLevel();

            ClearTheRoof(scene);
            Assert.Equal(GameState.Win, scene.gameMode.m_curGameState);
            RunUntil(() => TopDialog() == DialogType.Type.Win, 30);
            int score = scene.scoreManager.Score;
            int stars = scene.playSceneUI.uiProgressBar.GetNumStarReached();
            // At the win, both the ammo queue and the board are empty.
            Assert.Equal(0, scene.bubbleShooter.GetBubbleQueueCount());
            Assert.Empty(scene.gameLevel.m_bubbleLists);
            Assert.Equal("LEVEL 1", Text("WinTitle"));
            // Three seconds let the score count up before the label is compared with the final
            // score.
            StandIn.RunSeconds(3);
            Assert.Equal(score.ToString(), Text("WinScoreText"));

            Commands.Run("click WinContinue");
            Commands.Run("wait 8");

            Assert.IsType<LevelScene>(SceneManagerService.Instance.m_currentScene);
            Assert.True(stars >= 1);
            Assert.Equal(stars, Level(1).stars);
            Assert.Equal(score, Level(1).bestScore);
            Assert.False(Level(2).isLocked);
            // The folder is searched recursively for exactly one LevelUserInfo.json, and the stars
            // must be written in it.
            Assert.Contains("\"stars\":" + stars, File.ReadAllText(Directory.GetFiles(folder, "LevelUserInfo.json", SearchOption.AllDirectories).Single()));
            // Back on the map, the start dialog for the newly opened level 2 comes up without a
            // tap.
            Assert.Equal(DialogType.Type.StartGame, TopDialog());
            Assert.Equal("LEVEL 2", Text("StartTitle"));
        }

        [Theory]
        [InlineData(3, "2/2")]
        [InlineData(4, "2/2")]
        [InlineData(5, "1/1")]
        public void ClearingTheShieldsTheAnimalsOrTheGhostCountsThemAndWinsThroughTheWinDialogBackToTheMap(int level, string target)
        {
            OpenMap(TestData.NewFolder(), level);
            GamePlayScene scene = PlayLevel(level);

            ClearTheRoof(scene);
            Assert.Equal(GameState.Win, scene.gameMode.m_curGameState);
            Assert.Equal(target, scene.playSceneUI.uiTarget.GetComponentInChildren<TMP_Text>(true).text);
            RunUntil(() => TopDialog() == DialogType.Type.Win, 30);
            Assert.Equal("LEVEL " + level, Text("WinTitle"));
            int score = scene.scoreManager.Score;
            Commands.Run("click WinContinue");
            Commands.Run("wait 8");

            Assert.IsType<LevelScene>(SceneManagerService.Instance.m_currentScene);
            Assert.Equal(score, Level(level).bestScore);
        }

        [Fact]
        public void OutOfBubblesTheRefillRevivesWithALavaAndFourBubblesAndRefusingItShowsTheLoseDialogWhoseQuitLeavesToTheMap()
        {
            OpenMap(TestData.NewFolder());
            Commands.Run("click ShopButton");
            // The shop purchase is forced to succeed, so the player holds enough coins for the
            // 40-coin refill.
            AndroidInAppPurchaseManager.NextPurchaseSucceedsForTest = true;
            Commands.Run("click ShopBar1");
            Commands.Run("click ShopCloseButton");
            GamePlayScene scene = PlayLevel();
            float landed = 0f, lost = 0f;
            // Records the simulated time of the last finished shot and of the Lose result; the
            // lose must follow the landing by 1 to 1.5 seconds.
            scene.OnEvent<OnShootBubbleEvent>().Subscribe(e => landed = e.isFinished ? StandIn.Now : landed);
            scene.OnEvent<OnPlayResultChangedEvent>().Subscribe(e => lost = e.result == GameState.Lose ? StandIn.Now : lost);

            // Thirty shots empty the queue, the count a fresh level 1 holds.
            ShootAll(30);
            Assert.InRange(lost - landed, 1f, 1.5f);
            Assert.Equal(DialogType.Type.LoseReplenishment, TopDialog());
            Assert.Equal("40", Text("ReplenishCoins"));
            Commands.Run("click ReplenishBuy");

            Assert.Equal(GameState.Playing, scene.gameMode.m_curGameState);
            // The refill takes 40 of the 85 coins, leaving 45.
            Assert.Equal(85 - 40, Player().m_inventory.GetItemCount(InventoryItemType.Name.Coin));
            // The refill gives five bubbles: a lava bubble in the first slot and four more.
            Assert.Equal(5, scene.bubbleShooter.GetBubbleQueueCount());
            Assert.Equal(BubbleType.Type.LavaBubble, scene.bubbleShooter.GetBubbleAmmoInSlot(BubbleSlotName.First).m_bubbleType);

            // Five more shots empty the queue again. Closing the second offer leads to Lose, whose
            // Quit records one loss, keeps the spent heart (4 left) and leaves level 2 locked.
            ShootAll(5);
            Assert.Equal(DialogType.Type.LoseReplenishment, TopDialog());
            Commands.Run("click ReplenishClose");
            Assert.Equal(DialogType.Type.Lose, TopDialog());
            Commands.Run("click LoseQuit");
            Commands.Run("wait 5");

            Assert.IsType<LevelScene>(SceneManagerService.Instance.m_currentScene);
            Assert.Equal(1, Player().m_combatHistory.GetContinueResult(CombatHistory.ResultType.Lose));
            Assert.Equal(4, Player().GetHealthCount());
            Assert.True(Level(2).isLocked);
        }

        [Fact]
        public void BackDuringPlayAsksToQuitAndQuittingLosesTheLevelWhoseRetryCostsAHeartAndReloadsIt()
        {
            OpenMap(TestData.NewFolder());
            GamePlayScene scene = PlayLevel();
            Commands.Run("down 300 500");
            Commands.Run("up 300 500");

            // Back opens the status bar menu; its back button asks to quit, and closing that
            // dialog keeps the game in Playing.
            Commands.Run("back");
            Assert.True(UnityEngine.Object.FindObjectOfType<StatusBarManager>().isMenuBtnOpened());
            Commands.Run("click MenuBackButton");
            Assert.Equal(DialogType.Type.QuitLevel, TopDialog());
            Commands.Run("click QuitLevelClose");
            Assert.Equal(GameState.Playing, scene.gameMode.m_curGameState);

            Commands.Run("click MenuBackButton");
            // Quitting sets Surrender and shows Lose.
            Commands.Run("click QuitLevelQuit");
            Assert.Equal(GameState.Surrender, scene.gameMode.m_curGameState);
            Assert.True(scene.gameMode.IsPlayerSurrender);
            Assert.Equal(DialogType.Type.Lose, TopDialog());
            Commands.Run("click LoseRetry");
            Commands.Run("wait 6");

            // Retry spends a second heart, 5 down to 3, and reloads level 1 to its 42 bubbles and
            // 30 in the queue.
            Assert.Equal(3, Player().GetHealthCount());
            Assert.Equal(GameState.Playing, scene.gameMode.m_curGameState);
            Assert.True(scene.IsPlayerCanPlay);
            Assert.Equal(42, scene.gameLevel.m_bubbleLists.Count);
            Assert.Equal(30, scene.bubbleShooter.GetBubbleQueueCount());
        }

        [Fact]
        public void ASecondLevelInTheSameGameLoadsItsBoardAndItsRetryReloadsIt()
        {
            // Quitting through Lose returns to the map; starting the same level again must load
            // its full board, and retrying it must reload it.
            OpenMap(TestData.NewFolder());
            PlayLevel();
            Commands.Run("click MenuBackButton");
            Commands.Run("click QuitLevelQuit");
            Commands.Run("click LoseQuit");
            Commands.Run("wait 6");
            GamePlayScene scene = PlayLevel();
            Assert.Equal(42, scene.gameLevel.m_bubbleLists.Count);

            Commands.Run("click MenuBackButton");
            Commands.Run("click QuitLevelQuit");
            Commands.Run("click LoseRetry");
            Commands.Run("wait 6");

            Assert.Equal(GameState.Playing, scene.gameMode.m_curGameState);
            Assert.Equal(42, scene.gameLevel.m_bubbleLists.Count);
        }

        [Fact]
        public void WinningWhileABubbleFliesDestroysItAndShowsTheWinDialog()
        {
            OpenMap(TestData.NewFolder(), 3);
            GamePlayScene scene = PlayLevel(3);
            // The press is released by hand and only one frame is stepped, so the bubble is still
            // flying when the target is completed.
            Commands.Run("down 360 900");
            StandIn.SetPointer(false, new Vector2(360, 900));
            UnityEngine.EventSystems.StandInInput.PointerUp(new Vector2(360, 900));
            StandIn.Step();
            Assert.NotEmpty(scene.gameMode.m_shootingBubbleList);

            // Publishing the completion mid-flight must end in the Win dialog with the flying
            // bubble removed.
            scene.Publish(new OnGameTargetComplete { target = scene.gameMode.m_gamePlayTarget });

            RunUntil(() => TopDialog() == DialogType.Type.Win, 30);
            Assert.Empty(scene.gameMode.m_shootingBubbleList);
        }

        [Fact]
        public void WithoutHeartsClosingTheHeartGiftGoesOnToTheLoseDialogAndRetryOffersHearts()
        {
            OpenMap(TestData.NewFolder());
            GamePlayScene scene = PlayLevel();
            // The start already cost one heart, so spending four more leaves none.
            Player().ConsumeHealth(4);

            Commands.Run("click MenuBackButton");
            Commands.Run("click QuitLevelQuit");
            // With no hearts, quitting goes through the heart gift, then the rate dialog, then
            // Lose; Retry then offers hearts, and closing that returns to the map with one Surrent
            // result.
            Assert.Equal(DialogType.Type.RewardHealthGift, TopDialog());
            Commands.Run("click GiftClose");
            Assert.Equal(DialogType.Type.EvaluateRate, TopDialog());
            Commands.Run("click RateClose");
            Assert.Equal(DialogType.Type.Lose, TopDialog());
            Commands.Run("click LoseRetry");
            Assert.Equal(DialogType.Type.Replenishment, TopDialog());
            Commands.Run("click ReplenishClose");
            Commands.Run("wait 5");

            Assert.IsType<LevelScene>(SceneManagerService.Instance.m_currentScene);
            Assert.Equal(1, Player().m_combatHistory.GetContinueResult(CombatHistory.ResultType.Surrent));
        }

        [Fact]
        public void TheOutOfAmmoGuardStandsDownWhileBubblesAreLeft()
        {
            OpenMap(TestData.NewFolder());
            GamePlayScene scene = PlayLevel();

            // The queue is full, so the out-of-ammo call must leave the level in Playing with no
            // dialog.
            scene.gameMode.OnOutOfBubbleAmmo();
            Commands.Run("wait 3");

            Assert.Equal(GameState.Playing, scene.gameMode.m_curGameState);
            Assert.Equal(DialogType.Type.None, TopDialog());
        }

        [Fact]
        public void AResultScoreSetWithoutTheCountUpShowsAtOnce()
        {
            StandIn.Reset();
            GameObject go = new GameObject("Score");
            TextMeshProUGUI text = go.AddComponent<TextMeshProUGUI>();
            // The score label is wired by hand into a bare object, so SetScore alone fills it.
            UIDialogScore score = Wire.Add<UIDialogScore>(go, "scoreText", text);

            // With false, the number is written at once, with no count-up over frames.
            score.SetScore(120, false);

            Assert.Equal("120", text.text);
        }

        [Fact]
        public void ASecondOutOfAmmoNoticeWhileTheFirstIsCheckedLosesTheLevelOnce()
        {
            OpenMap(TestData.NewFolder());
            GamePlayScene scene = PlayLevel();
            int losses = 0;
            scene.OnEvent<OnPlayResultChangedEvent>().Subscribe(e => losses += e.result == GameState.Lose ? 1 : 0);
            // The virtual count is set to 0 and one shot is fired, then another press is released
            // within one frame, leaving the queue at 0 while the first out-of-ammo check runs.
            scene.bubbleShooter.SetVirtualCount(0);
            ShootAll(1);
            Commands.Run("down 300 500");
            StandIn.SetPointer(false, new Vector2(300, 500));
            UnityEngine.EventSystems.StandInInput.PointerUp(new Vector2(300, 500));
            StandIn.Step();
            Assert.Equal(0, scene.bubbleShooter.GetBubbleQueueCount());

            scene.gameMode.OnOutOfBubbleAmmo();
            Commands.Run("wait 4");

            // Both notices together must produce exactly one Lose.
            Assert.Equal(1, losses);
        }

        [Fact]
        public void TheMapKeepsTheBestStarsAndScoreAndUnlocksTheNextLevelOnlyOnce()
        {
            string folder = TestData.NewFolder();
            OpenMap(folder);
            // Loads the level scene with a made-up result for level 1 and waits eight seconds for
            // the map to handle it.
            void Return(GamePlayResultType status, int stars, int score)
            {
                var result = new GamePlayResult { playStatus = status, levelName = 1, stars = stars, score = score };
                SceneManagerService.Instance.LoadScene(SceneInfo.Type.Level, new LevelSceneSettings { gamePlayResult = result }, 0f);
                Commands.Run("wait 8");
            }

            // A loss leaves level 2 locked. A 2-star win at 2500 opens it and shows its start
            // dialog. A later 1-star win at 1200 shows no dialog, keeps 2 stars and a best of
            // 2500, and records 1200 as the last score.
            Return(GamePlayResultType.Lost, 0, 0);
            Assert.True(Level(2).isLocked);
            Return(GamePlayResultType.Win, 2, 2500);
            Assert.False(Level(2).isLocked);
            Assert.Equal(DialogType.Type.StartGame, TopDialog());
            Commands.Run("click StartClose");
            Return(GamePlayResultType.Win, 1, 1200);

            Assert.Equal(DialogType.Type.None, TopDialog());
            Assert.Equal(2, Level(1).stars);
            Assert.Equal(2500, Level(1).bestScore);
            Assert.Equal(1200, Level(1).lastScore);
            // A restart on the same folder must keep both the stars and the unlock.
            Game.Stop();
            Game.Start(folder);
            Assert.Equal(2, Level(1).stars);
            Assert.False(Level(2).isLocked);
        }
    }
}
