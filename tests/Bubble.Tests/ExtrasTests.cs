using System.Globalization;
using System.Linq;
using System.Reflection;
using BubbleHost;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Dialog;
using SolneDex.Bubble.Play;
using SolneDex.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Bubble.Tests
{
    /// <summary>
    /// Shop, discount, lucky roll, reward stars, unlock dialogs, Facebook, timers and sound
    /// (jobs 14 to 16 and 18 to 20).
    /// </summary>
    public class ExtrasTests
    {
        /// <summary>
        /// One day in milliseconds, 86,400,000. It is the span ElapseForTest skips so the
        /// discount's countdown, seen at 23:59, runs out.
        /// </summary>
        private const long DayMs = 24L * 60 * 60 * 1000;

        private static string OpenMap(string folder = null, System.Action beforeMap = null)
        {
            // A null folder means a new save; reopening a returned folder keeps what the earlier
            // run saved.
            folder = folder ?? TestData.NewFolder();
            Game.Start(folder);
            beforeMap?.Invoke();
            Commands.Run("click PlayButton");
            Commands.Run("wait 2");
            Commands.Run("click StoryLineDone");
            Commands.Run("click LoginFacebookClose");
            return folder;
        }

        /// <summary>The app comes to the front after a push of that type was tapped.</summary>
        private static void LaunchFromPush(int type)
        {
            // The push is delivered before the app regains focus, with a one-second wait after
            // each step, and only then is the top dialog read.
            GamePushReceiver.DeliverPushForTest(type);
            Commands.Run("wait 1");
            StandIn.SendApplicationFocus(true);
            Commands.Run("wait 1");
        }

        private static DialogType.Type TopDialog()
        {
            // Tests read None as no dialog being open.
            return Object.FindObjectOfType<DialogManager>().getVisibleDialogType();
        }

        private static PlayerProfile Player()
        {
            return UserProfileManager.Instance.GetPlayer();
        }

        private static int Count(InventoryItemType.Name type)
        {
            return Player().m_inventory.GetItemCount(type);
        }

        private static int Everything()
        {
            // Sums the counts of every inventory item type except None, so any prize a spin grants
            // raises the total.
            return System.Enum.GetValues(typeof(InventoryItemType.Name)).Cast<InventoryItemType.Name>()
                .Where(t => t != InventoryItemType.Name.None).Sum(Count);
        }

        private static string Text(string name)
        {
            return GameObject.Find(name).GetComponent<TMP_Text>().text;
        }

        [Fact]
        public void AnUnpaidShopPurchaseShowsFailToBuyAndAPaidOneGrantsTheCoins()
        {
            // A fresh save starts with 25 coins, and the unpaid click leaves them there.
            OpenMap();
            Commands.Run("click ShopButton");
            Assert.Equal(DialogType.Type.Shop, TopDialog());

            Commands.Run("click ShopBar1");
            Assert.Equal(DialogType.Type.FailToBuy, TopDialog());
            Assert.Equal(25, Count(InventoryItemType.Name.Coin));
            Commands.Run("click FailToBuyCloseButton");

            AndroidInAppPurchaseManager.NextPurchaseSucceedsForTest = true;
            // With the flag set, ShopBar1 adds 60 coins (25 to 85) and the shop stays on top.
            Commands.Run("click ShopBar1");
            Assert.Equal(DialogType.Type.Shop, TopDialog());
            Assert.Equal(85, Count(InventoryItemType.Name.Coin));
        }

        [Theory]
        [InlineData("ShopBar1", 60, 0.99f, false)]
        [InlineData("ShopBar4", 0, 2.99f, true)]
        public void APaidPackRecordsItsPriceRaisesTheDiscountLevelAndTheUnlimitedPackGivesUnlimitedLivesAndNoAds(string bar, int coins, float price, bool unlimited)
        {
            OpenMap();
            Commands.Run("click ShopButton");
            Transform shopBar = GameObject.Find(bar).transform;
            // The label is "$ " plus the price in invariant culture, so 0.99 must read "$ 0.99"
            // whatever the machine's locale.
            Assert.Equal("$ " + price.ToString(CultureInfo.InvariantCulture), shopBar.Find("Price").GetComponent<TMP_Text>().text);
            Assert.Equal(unlimited, shopBar.Find("UnlimitedHint").gameObject.activeSelf);
            AndroidInAppPurchaseManager.NextPurchaseSucceedsForTest = true;
            Commands.Run("click " + bar);

            Assert.Equal(25 + coins, Count(InventoryItemType.Name.Coin));
            // The total spent is compared to three decimal places, since it is a float.
            Assert.Equal(price, Player().getConsumeTotalMoney(), 3);
            Assert.Equal(unlimited, Player().m_playerUnlimitedLife.IsUnlimitedHealthMode);
            Assert.Equal(unlimited, Player().m_IsNoneAdsPlayer);
            Commands.Run("click ShopCloseButton");
            // After any paid pack, the promotion push offers the $ 99.99 pack. A player who never
            // paid is offered $ 4.99, as the next test shows.
            LaunchFromPush(2);
            Assert.Equal(DialogType.Type.DiscountDialog, TopDialog());
            Assert.Equal("$ 99.99", Text("Price"));
        }

        [Fact]
        public void APromotionPushOpensTheDiscountWhichBuysItsPackThroughBilling()
        {
            OpenMap();
            LaunchFromPush(2);
            Assert.Equal(DialogType.Type.DiscountDialog, TopDialog());
            Assert.Equal("$ 4.99", Text("Price"));

            // The first buy fails and is retried through FailToBuyRetryButton before the paid
            // attempt.
            Commands.Run("click DiscountBuyButton");
            Assert.Equal(DialogType.Type.FailToBuy, TopDialog());
            Commands.Run("click FailToBuyRetryButton");
            AndroidInAppPurchaseManager.NextPurchaseSucceedsForTest = true;
            Commands.Run("click DiscountBuyButton");

            // 225 coins is the starting 25 plus 200 from the discount pack, after which no dialog
            // remains.
            Assert.Equal(225, Count(InventoryItemType.Name.Coin));
            Assert.Equal(DialogType.Type.None, TopDialog());
        }

        [Fact]
        public void ALuckyRollPushGivesAFreeSpinThenSpinsCostDoublingCoins()
        {
            OpenMap();
            // All health is spent, down by MAX_HEALTH, before the lucky roll push arrives.
            Player().ConsumeHealth(LocalPushManager.MAX_HEALTH);
            LaunchFromPush(1);
            Assert.Equal(DialogType.Type.LuckyRollDialog, TopDialog());

            // The free spin must raise the item total, cost no coins, start the countdown, and be
            // followed by the rate prompt.
            int before = Everything();
            Commands.Run("click SpinButton");
            Commands.Run("wait 5");
            Assert.True(Everything() > before);
            Assert.True(Count(InventoryItemType.Name.Coin) >= 25);
            Assert.True(LocalPushManager.Instance.isLuckyRollCountDownning);
            Assert.Equal(DialogType.Type.EvaluateRate, TopDialog());
            Commands.Run("click RateNow");
            Assert.True(Player().IsPlayerRated());
            Commands.Run("click RateClose");

            // The second spin may charge up to 10 coins, so both totals may fall by up to 10 less
            // any prize. The next cost then reads 20 and is saved under LuckRollConSume, double
            // the 10.
            int coins = Count(InventoryItemType.Name.Coin);
            before = Everything();
            Commands.Run("click SpinButton");
            Commands.Run("wait 5");
            Assert.True(Everything() > before - 10);
            Assert.True(Count(InventoryItemType.Name.Coin) >= coins - 10);
            Assert.Equal("20", Text("Cost"));
            Assert.Equal(20, GameDataService.Instance.GetInt("LuckRollConSume", 0));
        }

        [Theory]
        [InlineData(false, "10")]
        [InlineData(true, "40")]
        public void TheLuckyBoardSpinsFreeOnlyWhileNoCountdownRuns(bool countdown, string cost)
        {
            // The save is seeded with the first lucky-roll level passed and a saved cost of 40,
            // and with a running countdown in the second row.
            OpenMap(beforeMap: () =>
            {
                Player().MarkFirstPassLuckyRollLevel();
                GameDataService.Instance.SetInt("LuckRollConSume", 40);
                if (countdown)
                {
                    AN_GamePushProxy.StartCountdown(1);
                }
            });
            Commands.Run("wait 1");
            // Without a countdown, neither the timer nor the Cost label exists and the spin button
            // reads 10. With one, both show and the button reads the saved 40.
            Assert.Equal(countdown, GameObject.Find("LuckyRollTime") != null);
            Commands.Run("click MinLuckyBoard");

            Assert.Equal(DialogType.Type.LuckyRollDialog, TopDialog());
            Assert.Equal(countdown, GameObject.Find("Cost") != null);
            Assert.Equal(cost, GameObject.Find("SpinButton").GetComponentInChildren<TMP_Text>(true).text);
        }

        [Fact]
        public void EveryPaidWheelHoldsEightDistinctPrizesFourOrFiveOfThemHeartsOrCoins()
        {
            OpenMap();
            LuckyRollManager manager = LevelScene.Instance.levelGame.luckyRollManager;
            // Fifty draws sample the random wheel. Each must hold 8 distinct names, with 4 or 5 of
            // them at or below Coin_50 in enum order.
            for (int draw = 0; draw < 50; draw++)
            {
                var wheel = manager.GetShowWrapItemList(false);
                Assert.Equal(8, wheel.Select(w => w.name).Distinct().Count());
                // The cast compares enum order, so this count relies on every heart and coin name
                // coming no later than Coin_50.
                int heartsOrCoins = wheel.Count(w => (int)w.name <= (int)WrapItem.Name.Coin_50);
                Assert.InRange(heartsOrCoins, 4, 5);
            }
            // The free wheel is checked only for its size of 8.
            Assert.Equal(8, manager.GetShowWrapItemList(true).Count);
        }

        [Fact]
        public void TheDiscountBoardShowsTheTimeLeftAndHidesWhenItRunsOut()
        {
            string folder = OpenMap();
            LaunchFromPush(2);
            // The game stops and reopens the same save, so the board's time must come from what
            // was saved.
            Game.Stop();

            OpenMap(folder);
            Commands.Run("wait 1");
            // The board reads 23:59:xx just after the offer starts, and it is gone once a day has
            // passed.
            Assert.StartsWith("23:59:", Text("DiscountTimeText"));
            GamePushReceiver.ElapseForTest(DayMs);
            Commands.Run("wait 1");
            Assert.Null(GameObject.Find("DiscountBoard"));
        }

        [Fact]
        public void AReachedRewardStarsMilestonePaysOnceAndLeavesTheList()
        {
            OpenMap(beforeMap: () =>
            {
                // Three stars on each of levels 1 to 3 makes the 9-star milestone claimed below.
                for (int level = 1; level <= 3; level++)
                {
                    LevelManagerService.Instance.getLevelStatus(level).stars = 3;
                }
            });
            Commands.Run("click RewardStarBoard");
            Assert.Equal(DialogType.Type.ChallengeDialog, TopDialog());
            // The receive button is clicked twice, once through StandInInput and again by command
            // after 0.3 s. Coins end at 45, only 20 above the starting 25, so the milestone pays
            // once.
            UnityEngine.EventSystems.StandInInput.Click(GameObject.Find("ChallengeReceiveButton"));
            StandIn.RunSeconds(0.3f);
            Commands.Run("click ChallengeReceiveButton");

            Assert.Equal(45, Count(InventoryItemType.Name.Coin));
            Assert.Equal(9, Player().GetReceivedChallengeStar());
            Commands.Run("click ChallengeCloseButton");
            // Reopening the board shows no receive button for the claimed milestone.
            Commands.Run("click RewardStarBoard");
            Assert.Null(GameObject.Find("ChallengeReceiveButton"));
        }

        [Fact]
        public void TheRewardStarsSettingsReadBackWhatTheyWrite()
        {
            // One milestone of 9 stars paying 15 coins is serialized, read back and serialized
            // again. Equal strings show that its fields survive the round trip.
            var settings = new RewardStarsSettingList { rewardSettingList = new System.Collections.Generic.List<RewardStarsSetting>
            {
                new RewardStarsSetting(9) { rewardInfoList = new System.Collections.Generic.List<RewardStarInfo> { new RewardStarInfo(InventoryItemType.Name.Coin, 15) } },
            } };

            object back = RewardStarsSettingList.deserializeToObj(settings.toSerialize());

            Assert.Equal(settings.toSerialize(), Assert.IsType<RewardStarsSettingList>(back).toSerialize());
        }

        [Fact]
        public void AChallengeProgressBarAsksForItsBackgroundsWidthAndHeight()
        {
            StandIn.Reset();
            GameObject go = new GameObject("Bar");
            Image background = go.AddComponent<Image>();
            background.sprite = Art.Sprite(2f, 1f);
            // Wire.Add attaches the bar with its _backgroundImage field set to this image. After
            // both layout passes, the bar's preferred size must equal the image's.
            UIDialogProgressBar bar = Wire.Add<UIDialogProgressBar>(go, "_backgroundImage", background);

            bar.CalculateLayoutInputHorizontal();
            bar.CalculateLayoutInputVertical();

            Assert.Equal(new Vector2(background.preferredWidth, background.preferredHeight), new Vector2(bar.preferredWidth, bar.preferredHeight));
        }

        [Theory]
        [InlineData(3, DialogType.Type.UnlockFriend, "UnlockFriendContinueButton")]
        [InlineData(4, DialogType.Type.UnlockProp, "UnlockPropReceiveButton")]
        public void WinningOpensTheNextLevelsUnlockDialogWhichGrantsWhatItShows(int won, DialogType.Type dialog, string button)
        {
            OpenMap(beforeMap: () =>
            {
                // Levels 2 up to the won level are unlocked first. For won = 3 that is levels 2
                // and 3, so the dialog concerns level 4.
                for (int level = 2; level <= won; level++)
                {
                    LevelManagerService.Instance.unlockLevel(level);
                }
            });
            var settings = new LevelSceneSettings { gamePlayResult = new GamePlayResult { playStatus = GamePlayResultType.Win, levelName = won, stars = 1 } };
            // Loading the Level scene with a win result on that level stands in for returning from
            // play.
            SceneManagerService.Instance.LoadScene(SceneInfo.Type.Level, settings, 0.5f);
            Commands.Run("wait 4");
            Assert.Equal(dialog, TopDialog());

            Commands.Run("click " + button);
            // The dialog's button must unlock the next level and grant what the dialog shows:
            // friend Poppy after level 3, or the rainbow item after level 4.
            Assert.False(LevelManagerService.Instance.getLevelStatus(won + 1).isLocked);
            if (dialog == DialogType.Type.UnlockFriend)
            {
                Assert.True(PipiFriendHelper.IsUnLock(PipiFriendType.Poppy));
            }
            else
            {
                Assert.False(Player().m_inventory.IsItemLock(InventoryItemType.Name.RainbowBuble));
            }
        }

        [Fact]
        public void ALevelNamingAPlotAndATutorialShowsTheStoryThenTheTutorialThenTheLevelTutorial()
        {
            OpenMap();
            Commands.Run("click level1");
            // The level just read for the start dialog names story 1 and tutorial 1, as its file would.
            var loader = typeof(LevelManagerService).GetField("mLevelLoader", BindingFlags.NonPublic | BindingFlags.Instance);
            LevelDefinition level = ((LevelLoaderBin)loader.GetValue(LevelManagerService.Instance)).levelDefinition;
            // The ids are set on the loaded definition after the start dialog opens and before
            // StartPlay.
            level.plotDialogId = 1;
            level.tutorialDialogId = 1;
            Commands.Run("click StartPlay");
            Commands.Run("wait 5");
            Assert.Equal(DialogType.Type.PlotDialog, TopDialog());
            Assert.Equal("plot1-1-content", Text("Content"));
            Commands.Run("wait 3");

            // The order checked is the plot dialog, then the tutorial after a tap on the plot,
            // then no dialog with FirstStartTutorial running.
            Commands.Run("click PlotPanel");
            Assert.Equal(DialogType.Type.Tutorials, TopDialog());
            Assert.Equal("tutorial.1", Text("Description"));
            Commands.Run("click TutorialPlayButton");
            Commands.Run("wait 1");
            Assert.Equal(DialogType.Type.None, TopDialog());
            Assert.True(Object.FindObjectOfType<FirstStartTutorial>().m_running);
        }

        [Fact]
        public void TheLoginDialogSignsInForTenCoinsOnceAndTheStartDialogInvitesFriends()
        {
            Game.Start(TestData.NewFolder());
            Commands.Run("click PlayButton");
            Commands.Run("wait 2");
            Commands.Run("click StoryLineDone");
            // Without the close click that OpenMap makes, the login dialog is still on top after
            // the story.
            Assert.Equal(DialogType.Type.LoginFacebook, TopDialog());

            Commands.Run("click LoginFacebookButton");
            Assert.True(FacebookManager.Instance.isLogin());
            // Logging in adds 10 coins to the starting 25 and closes the dialog.
            Assert.Equal(35, Count(InventoryItemType.Name.Coin));
            Assert.Equal(DialogType.Type.None, TopDialog());

            Commands.Run("click level1");
            Commands.Run("click StartInvite");
            // StartInvite in the level's start dialog must send exactly one request.
            Assert.Single(SPFacebook.instance.SentRequests);
        }

        [Fact]
        public void TheMenuFacebookButtonSignsInForTenCoinsAndSaysLogOut()
        {
            Game.Start(TestData.NewFolder());
            // From the title screen, the Facebook button logs in, pays the same 10 coins, and
            // turns the label to Log out.
            Commands.Run("click FacebookButton");

            Assert.True(FacebookManager.Instance.isLogin());
            Assert.Equal(35, Count(InventoryItemType.Name.Coin));
            Assert.Equal("Log out", Text("LoginStatus"));
        }

        [Fact]
        public void LoggingOutWithTheMenuButtonAfterTheStartDialogLoginPaysNoReward()
        {
            OpenMap();
            Commands.Run("click level1");
            // Logging in from the start dialog, then out through the menu button after going back
            // to the title, leaves coins at 25.
            Commands.Run("click StartLogin");
            Commands.Run("click StartClose");
            Commands.Run("click MenuButton");
            Commands.Run("click MenuBackButton");
            Commands.Run("wait 3");
            Commands.Run("click FacebookButton");

            Assert.False(FacebookManager.Instance.isLogin());
            Assert.Equal(25, Count(InventoryItemType.Name.Coin));
            // The fallback is also true, so this check passes whether the key was never written or
            // was written as true.
            Assert.True(GameDataService.Instance.GetBool("IsFirstLogin", true));
        }

        [Fact]
        public void MusicAndSoundSwitchesMuteAndAreKeptAcrossARestart()
        {
            string folder = OpenMap();
            // Both switches are toggled, then the game restarts on the same folder. Mute must come
            // back from prefs, reach the Audio_Music component, and show in the music button's
            // override sprite.
            Commands.Run("click MusicButton");
            Commands.Run("click SoundButton");
            Game.Stop();

            OpenMap(folder);
            Assert.True(AudioManager.Instance.IsPrefsMusicMute());
            Assert.True(AudioManager.Instance.IsPrefsSfxMute());
            Assert.True(((Fabric.Component)Fabric.GetFabricManager.Instance().GetComponentByName("Audio_Music")).Mute);
            AudioBtn music = GameObject.Find("MusicButton").GetComponent<AudioBtn>();
            Assert.Same(music.MuteImage, music.btnImage.overrideSprite);
        }

        [Fact]
        public void AStoppedTimerSavesItsTimeLeftAndARestartCountsOneSecondASecond()
        {
            StandIn.Reset();
            StandIn.PersistentDataPath = TestData.NewFolder();
            MonoBehaviour host = new GameObject("Timer").AddComponent<TestCountDown>();
            int left = 0;
            var timer = new CountDownTimer(null, seconds => left = seconds, 1, "TestTimer");
            // The timer's key holds 30 seconds before the start.
            PlayerPrefs.SetInt("TestTimer", 30);
            timer.startCountDown(host);
            StandIn.RunSeconds(5.5f);
            timer.stopCountDown();
            StandIn.RunSeconds(1);
            // The saved value is 24, 30 less the six ticks seen in 5.5 s. The extra second after
            // the stop checks that it no longer drops.
            Assert.Equal(24, PlayerPrefs.GetInt("TestTimer"));

            // A quick start and stop, then a restart. Once settled, one more second must lower the
            // callback value by exactly 1, so two countdowns are not running at once.
            timer.startCountDown(host);
            StandIn.RunSeconds(0.5f);
            timer.stopCountDown();
            timer.startCountDown(host);
            StandIn.RunSeconds(3);
            int before = left;
            StandIn.RunSeconds(1);
            Assert.Equal(before - 1, left);
        }

        [Fact]
        public void AReverseSpinTurnsBackwards()
        {
            StandIn.Reset();
            SpinAnim spin = new GameObject("Light").AddComponent<SpinAnim>();
            // With isAwakePlay off, only play() starts the spin.
            spin.isAwakePlay = false;
            spin.reverseRotate = true;

            spin.play();
            StandIn.RunFrames(10);

            // A reverse spin turns below 0 degrees, which eulerAngles reports as above 180 after
            // 10 frames.
            Assert.True(spin.transform.eulerAngles.z > 180f);
        }
    }
}
