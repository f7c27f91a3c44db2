/*
 * Drives a running game through the level map and checks what the player sees and what is saved.
 * Each test starts the game on its own save folder, then acts through Commands.Run text commands
 * (clicks, waits) or by stepping frames with StandIn. It reads the results back from the game's
 * singletons: scene manager, dialog manager, player profile and level manager. OpenMap clicks
 * through the menu, story line and login screen in a fixed order, because each click needs the
 * object shown by the one before. The persistence tests reuse one folder across Game.Stop and a
 * second start, so the second run reads what the first one wrote.
 */
using System.IO;
using BubbleHost;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Dialog;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Bubble.Tests
{
    /// <summary>
    /// The menu, the level map, the start dialog, hearts and saved progress (jobs 2 to 5).
    /// </summary>
    public class LevelMapTests
    {
        /// <summary>
        /// Thirty minutes in milliseconds (30 × 60 × 1000 = 1,800,000), the amount the heart test
        /// moves the game clock so that a countdown shown as 29:5x runs out.
        /// </summary>
        private const long HalfHourMs = 30L * 60 * 1000;

        /// <summary>
        /// The two-second wait sits between PlayButton and StoryLineDone, so the story line is up
        /// before it is clicked; reordering these steps makes a click miss its object.
        /// </summary>
        private static void OpenMap(string folder)
        {
            Game.Start(folder);
            Commands.Run("click PlayButton");
            Commands.Run("wait 2");
            Commands.Run("click StoryLineDone");
            Commands.Run("click LoginFacebookClose");
        }

        /// <summary>
        /// GameObject.Find only sees active objects, so a null reference here means the named label
        /// is not on screen.
        /// </summary>
        private static string Text(string name)
        {
            return GameObject.Find(name).GetComponent<TMP_Text>().text;
        }

        /// <summary>
        /// The tests compare this with DialogType values, and None means that no dialog is on top.
        /// </summary>
        private static DialogType.Type TopDialog()
        {
            return Object.FindObjectOfType<DialogManager>().getVisibleDialogType();
        }

        private static PlayerProfile Player()
        {
            return UserProfileManager.Instance.GetPlayer();
        }

        /// <summary>
        /// The tests treat a level showing its normalSprite as unlocked; any other sprite counts as
        /// locked.
        /// </summary>
        private static bool ShowsNormalSprite(int level)
        {
            LevelItem item = GameObject.Find("level" + level).GetComponent<LevelItem>();
            return item._spriteRenderer.sprite == item.normalSprite;
        }

        [Fact]
        public void MenuPlayOpensTheMapWithTheLocksAndTheAvatarAtTheLastUnlockedLevel()
        {
            OpenMap(TestData.NewFolder());

            Assert.IsType<LevelScene>(SceneManagerService.Instance.m_currentScene);
            Assert.Null(GameObject.Find("StoryLine"));
            // On a fresh save only level 1 is open, so levels 2 and 6 do not show the normal
            // sprite.
            Assert.True(ShowsNormalSprite(1));
            Assert.False(ShowsNormalSprite(2));
            Assert.False(ShowsNormalSprite(6));
            Vector3 level = GameObject.Find("level1").transform.position;
            Vector3 avatar = GameObject.Find("Pipi").transform.position;
            // The avatar stands over level 1: the same x to three decimal places and a higher y.
            Assert.Equal(level.x, avatar.x, 3);
            Assert.True(avatar.y > level.y);
        }

        [Fact]
        public void PlayInTheStartDialogCostsAHeartAndLoadsTheLevelWithTheBooster()
        {
            OpenMap(TestData.NewFolder());
            Commands.Run("click level1");
            Assert.Equal("LEVEL 1", Text("StartTitle"));
            Assert.Equal("Collect gems", Text("StartTarget"));
            // The ten-bubble booster is chosen before play, so it must appear in the entry
            // settings and take one Award10, leaving 2.
            Commands.Run("click TenBubbles");

            // The click goes through StandInInput, and then frames are stepped one at a time, up
            // to 120, so the loading settings are read as soon as the scene manager holds them.
            StandInInput.Click(GameObject.Find("StartPlay"));
            PlaySceneEntrySettings settings = null;
            for (int frame = 0; frame < 120 && settings == null; frame++)
            {
                StandIn.Step();
                settings = SceneManagerService.Instance.m_loadingSceneSettings as PlaySceneEntrySettings;
            }

            Assert.NotNull(settings);
            Assert.Equal(SceneInfo.Type.GamePlay, SceneManagerService.Instance.m_loadingSceneType);
            Assert.Equal(1, settings.LevelIndex);
            Assert.NotNull(settings.LevelDefinition);
            Assert.Equal(new[] { PreGameBoosterType.Add_10_Bubble }, settings.PreGameBooster);
            // Starting the level cost one of the five hearts, leaving 4.
            Assert.Equal(4, Player().GetHealthCount());
            Assert.Equal(2, Player().m_inventory.GetItemCount(InventoryItemType.Name.Award10));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ALevelTapWithoutHeartsOffersHeartsUnlessTheyAreUnlimited(bool unlimited)
        {
            string folder = TestData.NewFolder();
            // The folder and the UnlimitedLifeTime pref of 3600 are set before OpenMap starts the
            // game, so they are in place when it loads.
            if (unlimited)
            {
                StandIn.PersistentDataPath = folder;
                PlayerPrefs.SetFloat("UnlimitedLifeTime", 3600f);
            }
            OpenMap(folder);
            // Spending five hearts leaves none.
            Player().ConsumeHealth(5);

            Commands.Run("click level1");

            // With no hearts and no unlimited time, the tap opens Replenishment instead of
            // StartGame, and that case ends here.
            if (!unlimited)
            {
                Assert.Equal(DialogType.Type.Replenishment, TopDialog());
                Assert.Equal("Hearts", Text("ReplenishTitle"));
                return;
            }
            Assert.Equal(DialogType.Type.StartGame, TopDialog());
            Commands.Run("click StartPlay");
            // Under unlimited time, play starts even though the heart count stays 0.
            Assert.Equal(0, GamePushReceiver.HealthCount);
            SceneManagerService scenes = SceneManagerService.Instance;
            // The scene may still be loading, so the check uses the loading type during a
            // transition and the current scene's type otherwise.
            Assert.Equal(SceneInfo.Type.GamePlay,
                scenes.IsInSceneTransition ? scenes.m_loadingSceneType : scenes.m_currentScene.SceneType);
            Game.Stop();
            // Once stopped, the saved unlimited time has run down below its starting 3600.
            Assert.True(PlayerPrefs.GetFloat("UnlimitedLifeTime") < 3600f);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ASpentHeartComesBackWhenItsCountdownEnds(bool appWasAway)
        {
            OpenMap(TestData.NewFolder());
            Player().ConsumeHealth(1);
            Commands.Run("wait 2");
            // One spent heart shows 4 after two seconds, with the timer at 29:5x, for example
            // 29:58.
            Assert.Equal("4", Text("HeartCount"));
            Assert.StartsWith("29:5", Text("HeartTimer"));

            // Away case: the clock moves the full half hour, then pause and focus are sent as on
            // returning to the app. Other case: it moves to 400 ms short (1,799,600 ms) and the
            // two-second wait finishes the countdown in play.
            if (appWasAway)
            {
                GamePushReceiver.ElapseForTest(HalfHourMs);
                StandIn.SendApplicationPause(true);
                StandIn.SendApplicationFocus(true);
            }
            else
            {
                GamePushReceiver.ElapseForTest(HalfHourMs - 400);
            }
            Commands.Run("wait 2");

            // On both paths the heart is back in the label and in GamePushReceiver, and HeartFull
            // is shown.
            Assert.Equal("5", Text("HeartCount"));
            Assert.Equal(5, GamePushReceiver.HealthCount);
            Assert.NotNull(GameObject.Find("HeartFull"));
        }

        [Theory]
        [InlineData(new int[0], 2, false)]
        [InlineData(new int[0], 3, true)]
        [InlineData(new[] { 2, 3 }, 4, false)]
        [InlineData(new[] { 3 }, 4, true)]
        public void ANormalLockOpensOnlyWhenEveryEarlierLevelIsOpen(int[] openedFirst, int level, bool staysLocked)
        {
            Game.Start(TestData.NewFolder());
            LevelManagerService levels = LevelManagerService.Instance;
            foreach (int opened in openedFirst)
            {
                // isLocked is set directly, so only unlockLevel's rule about earlier levels is
                // under test.
                levels.getLevelStatus(opened).isLocked = false;
            }

            levels.unlockLevel(level);

            Assert.Equal(staysLocked, levels.getLevelStatus(level).isLocked);
        }

        [Fact]
        public void ProgressAndSettingsAreThereAfterARestart()
        {
            // One folder serves both starts, so the second run reads what the first wrote.
            string folder = TestData.NewFolder();
            OpenMap(folder);
            Commands.Run("click level1");
            Commands.Run("click TenBubbles");
            Commands.Run("click StartPlay");
            LevelManagerService levels = LevelManagerService.Instance;
            // Level 1 gets a score of 1500 and 2 stars, level 2 is opened, and both are saved
            // before the stop.
            levels.updateScore(1, 1500);
            levels.updateStars(1, 2);
            levels.saveLevelData(1, true);
            levels.unlockLevel(2);
            levels.saveLevelData(2, true);
            AudioManager.Instance.SetMusicMute(true);
            Game.Stop();

            OpenMap(folder);

            // The heart and the booster spent in the first run stay spent after the restart.
            Assert.Equal(4, Player().GetHealthCount());
            Assert.Equal(2, Player().m_inventory.GetItemCount(InventoryItemType.Name.Award10));
            Assert.Equal(25, Player().m_inventory.GetItemCount(InventoryItemType.Name.Coin));
            Assert.True(AudioManager.Instance.IsPrefsMusicMute());
            Assert.Equal(1500, LevelManagerService.Instance.getLevelStatus(1).bestScore);
            Assert.True(ShowsNormalSprite(2));
            // With 2 stars, the left star is active and the middle one is not.
            Transform stars = GameObject.Find("level1").transform.Find("stars");
            Assert.True(stars.Find("starLeft").gameObject.activeSelf);
            Assert.False(stars.Find("starMid").gameObject.activeSelf);
            // The avatar now stands at level 2, the last one unlocked.
            Vector3 avatar = GameObject.Find("Pipi").transform.position;
            Assert.Equal(GameObject.Find("level2").transform.position.x, avatar.x, 3);
        }

        [Fact]
        public void SaveFilesHoldingNothingReadableStartEmptyAndTakeNewProgress()
        {
            string folder = TestData.NewFolder();
            string progress = Path.Combine(folder, "LevelUserInfo.json");
            // The literal null and a lone brace are files that parse to nothing usable; the start
            // must still succeed with an empty combat history.
            File.WriteAllText(progress, "null");
            File.WriteAllText(Path.Combine(folder, "CombatInfo.bin"), "{");
            Game.Start(folder);
            LevelManagerService levels = LevelManagerService.Instance;
            Assert.Empty(Player().m_combatHistory.m_combatInfoList);
            // With no readable progress, removing level 1's data reports false.
            Assert.False(new LevelUserInfoJson(levels).removeDataToFile(1, true));

            levels.updateScore(1, 1500);
            levels.saveLevelData(1, true);
            // Two frames pass before the file is read, so a save written a frame later still
            // counts.
            StandIn.RunFrames(2);

            Assert.Contains("\"bestScore\":1500", File.ReadAllText(progress));
        }

        [Fact]
        public void ALevelKeepsItsFriendsHeadWhenAnotherLevelsArrivesAndListensOnceWhileItLives()
        {
            OpenMap(TestData.NewFolder());
            FacebookManager facebook = FacebookManager.Instance;
            LevelItem first = GameObject.Find("level1").GetComponent<LevelItem>();
            LevelItem second = GameObject.Find("level2").GetComponent<LevelItem>();
            Sprite head = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
            // Two textures that differ only in the fourth argument, 1 and 2; after them, level 1's
            // friend head container is active.
            facebook.onLoadedScoreTexture(new FBUserDataInfor(head, "Friend", "friend", 1, 1, false));
            facebook.onLoadedScoreTexture(new FBUserDataInfor(head, "Friend", "friend", 2, 1, false));
            Assert.True(first.FriendHeadspriteRenderer.transform.parent.gameObject.activeSelf);

            // Calling init again must not add a second listener, and destroying the second item
            // must remove its listener within one frame.
            first.init(LevelScene.Instance.levelGame);
            Object.Destroy(second.gameObject);
            StandIn.RunFrames(1);

            System.Delegate[] listeners = facebook.onLoadedScoreTexture.GetInvocationList();
            // Each invocation list entry is matched by its Target: the first item appears exactly
            // once and the destroyed one not at all.
            Assert.Single(listeners, l => ReferenceEquals(l.Target, first));
            Assert.DoesNotContain(listeners, l => ReferenceEquals(l.Target, second));
        }

        [Fact]
        public void TheAvatarWalksEveryMoveToTheNextLevel()
        {
            OpenMap(TestData.NewFolder());
            PlayerMove avatar = LevelScene.Instance.levelGame.pipiMove;
            // For levels 2 and 3 in turn: after 5 frames the avatar is still more than one unit
            // from the target x, so it walks rather than jumps; after 4 seconds it stands on the
            // target to three decimals.
            foreach (int level in new[] { 2, 3 })
            {
                float target = GameObject.Find("level" + level).transform.position.x;
                avatar.startToNextLevel();
                StandIn.RunFrames(5);
                Assert.True(System.Math.Abs(avatar.transform.position.x - target) > 1f, "still on the way to level " + level);
                StandIn.RunSeconds(4);
                Assert.Equal(target, avatar.transform.position.x, 3);
            }
        }
    }
}
