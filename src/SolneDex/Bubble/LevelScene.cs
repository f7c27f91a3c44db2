/*
 * Drives the level-map scene. Awake subscribes to dialog, back and menu events. Pre-setup caches
 * the singleton services and player profile, applies the result of the game just played and builds
 * the map. Setup then shows either the first-run story line or a push/promotion dialog. After a
 * won level, prepGamePlayerMove runs a chain of dialogs, each awaited by polling a bool flag that
 * onDialogResultHandler sets when that dialog type reports a result, and then moves the player
 * marker to the new level. A null _curSceneSetting means the scene was entered from the menu
 * rather than after a game, and many branches key off that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SolneDex.Bubble.Dialog;
using SolneDex.Bubble.Audio;
using SolneDex.Core;


using System;

namespace SolneDex.Bubble
{
    public class LevelScene : BaseScene
    {

        /// <summary>
        /// Assigned in Awake, so it points at the most recently awoken LevelScene.
        /// </summary>
        public static LevelScene Instance;
        /// <summary>
        /// Destroyed immediately in OnFinishUnLoadScene, so it leaves together with this scene.
        /// </summary>
        public GameObject EventSystem;

        [SerializeField]
        private Camera _mainCamera;

        [SerializeField]
        private CanvasGroup _storeLineCanvas;

        [SerializeField]
        private StatusBarManager _statusbarMsg;
        /// <summary>
        /// Offset handed to setStatusBarOffset for the bottom bar in OnFinishSetupScene.
        /// </summary>
        public float bottomOffset = 76f;
        [SerializeField]
        private DialogManager _dialogMsg;

        private FacebookManager facebookManager;
        private ResourceManager gameResourceManager;
        private SolneDex.Core.LocalPushManager localPushManager;
        public LevelGame levelGame;
        /// <summary>
        /// Set in OnFinishPreSetupScene. It is null when MenuScene loads this scene, and a
        /// LevelSceneSettings carrying the game result when coming back from a game.
        /// </summary>
        SceneSettings _curSceneSetting;
        private PlayerProfile playerProfile;



        /// <summary>
        /// True while a native ad has been laid out for the open menu, so that closing the menu
        /// knows to hide it.
        /// </summary>
        bool _showNativeAd = false;

        public Camera mainCamera
        {
            get { return _mainCamera; }
        }
        public override SceneInfo.Type SceneType
        {
            get { return SceneInfo.Type.Level; }
        }


        /// <summary>
        /// Instance is set first, then the three event handlers are subscribed, and levelGame is
        /// asked to register its dialog-dismiss handling.
        /// </summary>
        void Awake()
        {
            Instance = this;

            //listen for event
            this.OnEvent<OnDialogResultEvent>().
                Subscribe(onDialogResultHandler);

            this.OnEvent<OnGoBackEvent>().
                Subscribe(OnGoBackEventHandle);

            this.OnEvent<OnMenuButtonClickedEvent>().
                Subscribe(OnMenuButtonClicked);

            levelGame.registerDialogDismissEvent();
        }

        /// <summary>
        /// Swaps between a native ad and the banner as the menu opens or closes. Ad-free players,
        /// and players whose last unlocked level is at or below NONE_AD_LEVEL, get neither; the
        /// same test gates the banner in OnSceneReady and OnFinishStoryLineIntroduce. On open, the
        /// native ad is laid out only if the proxy reports one loaded. On close, a shown native ad
        /// is hidden and the banner returns.
        /// </summary>
        private void OnMenuButtonClicked(OnMenuButtonClickedEvent e)
        {
            bool menuOpen = e.clickedMenuBtn;
            PlayerProfile player = UserProfileManager.Instance.GetPlayer();
            int lastUnlockLevelID = LevelManagerService.Instance.getLastUnlockLevel();
            if (player.m_IsNoneAdsPlayer || lastUnlockLevelID <= player.NONE_AD_LEVEL) {
                return;
            }

            if (menuOpen)
            {
                //if already load native ad
                AN_VungleAdProxy.NeedShowNativeAd(false);
                _showNativeAd = AN_VungleAdProxy.getNativeLoaded();
                if (_showNativeAd)
                {
                    setupNativeUI();
                }
            }
            else
            {
                //hide visible native ad
                if (_showNativeAd)
                {
                    AN_VungleAdProxy.nativeAdHide();
                    _showNativeAd = false;
                }
                AN_VungleAdProxy.showBanner();
            }
        }

        /// <summary>
        /// Passes screen-space y values to the ad proxy: a point at 55% of the viewport height and
        /// the top of the status bar's menu button. It also passes the camera's orthographic size
        /// and a size factor of 0.9. If StatusBarManager.Instance is null, the menu base stays 0.
        /// </summary>
        private void setupNativeUI()
        {
            float menuBaseLocation = 0;

            float viewportSize = this.mainCamera.orthographicSize;

            //find the lowest pipipen position (the menu top is the lowest pipipen)
            //and the banner ad base on this position.
            Vector2 mainCamPos = this.mainCamera.ViewportToScreenPoint(new Vector2(0.5f, 0.55f));

            float mainCamYPos = mainCamPos.y;

            StatusBarManager statusBarManager = StatusBarManager.Instance;
            if (statusBarManager != null)
            {

                //pipipen pos to screen position
                menuBaseLocation = this.mainCamera.WorldToScreenPoint(
                    statusBarManager.GetMenuBtnTopPos()).y;
            }

            float nativeSize = 0.9f;

            AN_VungleAdProxy.showNativeAdConvertCoord(mainCamYPos, nativeSize, viewportSize, menuBaseLocation, true, true);

        }

        /// <summary>
        /// Order matters. _curSceneSetting and the cached managers and profile are set before
        /// handlePlayResult and startLoadGame read them. The base call comes last.
        /// </summary>
        public override void OnFinishPreSetupScene(SceneSettings settings)
        {
            _curSceneSetting = settings;

            //disable tip
            StatusBarManager.IsGameInterface = false;

            //enable back button
            AN_GamePushProxy.AllowGameQuit(true);

            facebookManager = FacebookManager.Instance;
            gameResourceManager = ResourceManager.Instance;

            localPushManager = SolneDex.Core.LocalPushManager.Instance;
            playerProfile = UserProfileManager.Instance.GetPlayer();

            //load score from server
            StartCoroutine(startLoadFacebookLevel());

            handlePlayResult();

            startLoadGame();

            base.OnFinishPreSetupScene(settings);
        }

        /// <summary>
        /// Undoes the hooks this scene placed on longer-lived objects. It clears the pipiMove
        /// arrival callback set by movePipiToUnlock and both FacebookManager callbacks, so they
        /// stop pointing into the unloaded scene.
        /// </summary>
        public override void OnFinishUnLoadScene()
        {
            UnityEngine.Object.DestroyImmediate(this.EventSystem);
            levelGame.pipiMap.deleteUnVisibleObj();
            levelGame.pipiMove.registerMoveArrived(null);
            levelGame.closeDefaultSceneSystemBar();
            facebookManager.onLoadedScoreTexture = null;
            facebookManager.OnFbProfileImageLoaded = null;
            base.OnFinishUnLoadScene();
        }

        public override void OnFinishSetupScene()
        {
            //move shop and map to center.
            transform.localPosition = Vector3.zero;

            // GAME_STORY_LINE_KEY reads 0 only until the first run sets it to 1. That run shows
            // the story canvas, hides the banner, reports level 0 to analytics and skips the push
            // dialog, which OnFinishStoryLineIntroduce shows later. Later runs destroy the canvas
            // and start showPushDialog here. prepGamePlayerMove starts in both cases.
            bool gameStory = PlayerPrefs.GetInt(PlayerPropertyKey.GAME_STORY_LINE_KEY, 0) == 0;
            if (gameStory)
            {
                //show story line
                _haveStoreLine = true;
                AN_VungleAdProxy.hideBanner();

                _storeLineCanvas.alpha = 1;

                //first game , it is a new game
                PlayerPrefs.SetInt(PlayerPropertyKey.GAME_STORY_LINE_KEY, 1);

                AN_GameAnalytics.SetPlayerLevel(0);
            }
            else
            {
                GameObject.DestroyImmediate(_storeLineCanvas.gameObject);
            }

            //adjust status bar offset
            _statusbarMsg.setStatusBarOffset(StatusBar.Direction.BOTTOM_BAR, bottomOffset);
            // The coroutine publishes OnSceneReadyEvent at once, in this same frame.
            StartCoroutine(DestroyLoadingUIWhenReady());

            if (!gameStory)
            {
                //check push and shwo message
                StartCoroutine(showPushDialog());
            }
            StartCoroutine(prepGamePlayerMove());
            AudioManager.Instance.PlayMusic(MusicType.Level);

            base.OnFinishSetupScene();

        }



        void OnApplicationPause(bool pauseStatus)
        {
        }

        /// <summary>
        /// Raises the application focus event.
        /// </summary>
        /// <param name="focusStatus">If set to <c>true</c> focus status.</param>
        void OnApplicationFocus(bool focusStatus)
        {
            ///if has push type and a lot resource have loaded.
            /// show push dialog
            int fromLauncher = PlayerPrefs.GetInt(
                PlayerPropertyKey.FROM_PUSH_LANCHER_KEY, -1);

            //start game in this time

            if (fromLauncher == (int)LocalPushManager.LocalPushType.Type_Promotion)
            {
                // Handles a launch from a local push while the scene is running.
                // FROM_PUSH_LANCHER_KEY holds the push type, or -1 for none. StartCountdown is
                // called only when no discount countdown is reported running.
                if (!localPushManager.isDiscountCountDownning)
                {
                    AN_GamePushProxy.StartCountdown(fromLauncher);
                }

                // The discount level is 1-based: level 1 picks billingItemList[0] and level 3
                // picks [2].
                DiscountBillingInfo info = gameResourceManager.getDiscountInfo();
                DiscountDialogInfo gameInfo = new DiscountDialogInfo(
                    info.billingItemList[playerProfile.m_PlayerDiscountLevel - 1], true);

                levelGame.showDialog(gameInfo);

            }
            else if (fromLauncher == (int)LocalPushManager.LocalPushType.Type_LuckyRoll)
            {
                // Lucky roll cost is the starting coin count when a new countdown starts.
                // Otherwise it is the value stored under LuckRollConSume, with the starting count
                // as the default.
                int consumeCoin = playerProfile.m_LuckyRollCoinStart;
                if (!localPushManager.isLuckyRollCountDownning)
                {
                    AN_GamePushProxy.StartCountdown(fromLauncher);
                }
                else
                {
                    consumeCoin = GameDataService.Instance.GetInt("LuckRollConSume", playerProfile.m_LuckyRollCoinStart);
                }

                LuckyRollDialogInfor gameInfo = new LuckyRollDialogInfor(levelGame.luckyRollManager, true,consumeCoin);
                levelGame.showDialog(gameInfo);
            }

            // Resetting the key to -1 keeps the same push from being acted on again at the next
            // focus or menu entry.
            if (fromLauncher != -1)
            {
                PlayerPrefs.SetInt(PlayerPropertyKey.FROM_PUSH_LANCHER_KEY, -1);
            }
        }

        /// <summary>
        /// Shows the default status bar only on menu entry when handlePushType showed nothing;
        /// showDefaultStatusBar then also requires that no dialog is visible.
        /// </summary>
        IEnumerator showPushDialog()
        {
            //start this coroutine make sure the push dialog show after 
            //other dialog appear event.
            yield return new WaitForSeconds(0.1f);
            bool haveDialog = handlePushType();
            if (_curSceneSetting == null && !haveDialog)
            {
                showDefaultStatusBar();
            }
        }

        /// <summary>
        /// Picks at most one dialog on menu entry, in priority order: discount (pushed promotion or
        /// a discount today), then a pushed lucky roll, then unlimited health when this is not the
        /// first game, then Facebook login when online and logged out. Every choice except login
        /// also requires the last unlocked level to be above EARLY_LEVELS. After a game it returns
        /// false at once, leaving the push key and entry count untouched. Returns whether a dialog
        /// was shown.
        /// </summary>
        public bool handlePushType() {

			int fromLauncher = PlayerPrefs.GetInt (
				PlayerPropertyKey.FROM_PUSH_LANCHER_KEY, -1);
			
			LevelManagerService levelManager = SingletonMonoBehavior<LevelManagerService>.Instance;

			bool fromMenu = _curSceneSetting == null;
			bool todayDiscount = playerProfile.HaveDiscountInfo ();
            bool firstGame = playerProfile.PlayerIsFirstGame();
            bool connectToNet = AN_GamePushProxy.IsConnectToNet();

            bool firstTimeGuide = levelManager.getLastUnlockLevel() <= playerProfile.EARLY_LEVELS;

            bool haveDiscDialog = false;
			if(!fromMenu)
            {
                return haveDiscDialog;
            }

			if((fromLauncher == (int)LocalPushManager.LocalPushType.Type_Promotion  || todayDiscount)){
				if (!firstTimeGuide) {
					//show discount information if have discount benefit.
					fromLauncher = (int)LocalPushManager.LocalPushType.Type_Promotion;

					if (!localPushManager.isDiscountCountDownning) {
						AN_GamePushProxy.StartCountdown (fromLauncher);
					}


					// Same 1-based discount-level indexing as in OnApplicationFocus.
					DiscountBillingInfo info = gameResourceManager.getDiscountInfo ();
					DiscountDialogInfo gameInfo = new DiscountDialogInfo (
                    info.billingItemList [playerProfile.m_PlayerDiscountLevel - 1], true);

					levelGame.showDialog (gameInfo);
                    // Setting this flag blocks every branch of the following block, so a discount
                    // suppresses the lucky roll, health and login dialogs.
                    haveDiscDialog = true; // if have discount wont show other reward
				}
			}
            if (!haveDiscDialog)
            {
                if (fromLauncher == (int)LocalPushManager.LocalPushType.Type_LuckyRoll  && !firstTimeGuide) {
                    int consumeCoin = playerProfile.m_LuckyRollCoinStart;
                    if (!localPushManager.isLuckyRollCountDownning) {
                        AN_GamePushProxy.StartCountdown (fromLauncher);
                    }
                    else
                    {
                        consumeCoin = GameDataService.Instance.GetInt("LuckRollConSume", playerProfile.m_LuckyRollCoinStart);
                    }
					
                    LuckyRollDialogInfor gameInfo = new LuckyRollDialogInfor (levelGame.luckyRollManager,true,playerProfile.m_LuckyRollCoinStart);
                    levelGame.showDialog (gameInfo);
                    haveDiscDialog = true;
                }
                else if (!firstGame && !firstTimeGuide)
                {
                    UnLimitedHealthDialogInfo dialogInfo = new UnLimitedHealthDialogInfo();
                    levelGame.showDialog(dialogInfo);
                    haveDiscDialog = true;
                }
                else if(connectToNet && !facebookManager.isLogin())
                {
                    LoginFacebookDialogInfo dialogInfo = new LoginFacebookDialogInfo( 10);
                    levelGame.showDialog(dialogInfo);
                    haveDiscDialog = true;
                }
            }

            // The entry counter cycles through 0..5 on each menu entry: 4 becomes 5, and 5 wraps
            // to 0.
            if (_curSceneSetting == null)
            {
                int entryTime = playerProfile.GetPlayerEntryLevelCount();
                //increase level count
                entryTime = entryTime + 1 > 5 ? 0 : entryTime + 1;
                playerProfile.SetPlayerEntryLevelCount(entryTime);
            }

            if (fromLauncher != -1)
            {
                PlayerPrefs.SetInt(PlayerPropertyKey.FROM_PUSH_LANCHER_KEY, -1);
            }
            return haveDiscDialog;
		}

        /// <summary>
        /// Follow-up to the first-run story line. It shows the banner under the usual ad rule, runs
        /// the push dialog that OnFinishSetupScene skipped and clears _haveStoreLine.
        /// </summary>
        public void OnFinishStoryLineIntroduce()
        {
            LevelManagerService levelManager = SingletonMonoBehavior<LevelManagerService>.Instance;
            int lastUnlockLevelID = levelManager.getLastUnlockLevel();
            if (!playerProfile.m_IsNoneAdsPlayer
                && lastUnlockLevelID > playerProfile.NONE_AD_LEVEL)
            {
                AN_VungleAdProxy.showBanner();
            }

            StartCoroutine(showPushDialog());

            _haveStoreLine = false;
        }
        /// <summary>
        /// Ends in its first step, so publishing happens in the frame StartCoroutine is called.
        /// </summary>
        IEnumerator DestroyLoadingUIWhenReady()
        {
            this.Publish<OnSceneReadyEvent>(default(OnSceneReadyEvent), false, false);
            yield break;
        }

        /// <summary>
        /// Removes the loading UI and activates the main camera. The banner is shown unless the
        /// story line is up or the ad rule excludes the player.
        /// </summary>
        internal override void OnSceneReady(OnSceneReadyEvent e)
        {
            LoadingSceneService.Instance.DestroyLoadingUI();

            bool firstEntryStory = _haveStoreLine;

            LevelManagerService levelManager = SingletonMonoBehavior<LevelManagerService>.Instance;
            int lastUnlockLevelID = levelManager.getLastUnlockLevel();
            if (!firstEntryStory)
            {
                if (!playerProfile.m_IsNoneAdsPlayer && lastUnlockLevelID > playerProfile.NONE_AD_LEVEL)
                {
                    AN_VungleAdProxy.showBanner();
                }
            }

            this.mainCamera.gameObject.SetActive(true);

        }
        /// <summary>
        /// True from the story start in OnFinishSetupScene until OnFinishStoryLineIntroduce.
        /// </summary>
        bool _haveStoreLine = false;

        void showDefaultStatusBar()
        {
            //no have game play and no dialog show
            //show default scene status bar
            int visibleDialogCount = _dialogMsg.getVisibledDialogCount();
            // Any visible dialog keeps the default bar hidden.
            if (visibleDialogCount == 0)
            {
                levelGame.showDefaultSceneSystemBar();
            }
        }

        IEnumerator startLoadFacebookLevel()
        {
            facebookManager.LoadAppScores();
            yield break;
        }

         /// <summary>
         /// Applies a game result while the scene is being built. On a win it stores score and
         /// stars and saves the played level. If the next level exists and is still locked, it
         /// disables map scrolling so prepGamePlayerMove can unlock that level and move the marker;
         /// showPlayDialog turns scrolling back on. In every other case scrolling is left enabled
         /// or re-enabled. It does not unlock the next level itself.
         /// </summary>
         private void handlePlayResult()
         {
             if (_curSceneSetting == null)
             {
                 return;//菜单场景移动玩，无任何处理
             }

             bool showMoveToUnlockLevel = false;

             LevelSceneSettings gameSettings = _curSceneSetting as LevelSceneSettings;
             if (gameSettings != null)
             {
                 GamePlayResult playResult = gameSettings.gamePlayResult;
                 bool reslut = playResult.isWin();

                 // levelName is an int level number, so the next level is levelName + 1.
                 int unlockLevel = playResult.levelName;
                 LevelManagerService levelManager = SingletonMonoBehavior<LevelManagerService>.Instance;

                 //update friend hightest level & submit score
                 if (reslut)
                 {
                     //need unlock new level
                     levelManager.updateScore(unlockLevel, playResult.score);

                     levelManager.updateStars(unlockLevel, playResult.stars);

                     levelManager.saveLevelData(unlockLevel, true);

         

                     int nextLevel = unlockLevel + 1;
                     //A pop up to show whether player want to challenge now
                     if (levelManager.isAvailableLevel(nextLevel))
                     {
                         bool isLocked = levelManager.getLevelStatus(nextLevel).isLocked;
                         if (isLocked)
                         {
                             // Applies only to a non-ad-free player who wins level NONE_AD_LEVEL +
                             // 1 while the level after it is still locked; for example, level 6
                             // when NONE_AD_LEVEL is 5.
                             if (unlockLevel == playerProfile.NONE_AD_LEVEL + 1 && !playerProfile.m_IsNoneAdsPlayer)
                             {
                                AN_VungleAdProxy.RecordIsNoAd(false);
                             }


                             levelGame.mapScroller.EnableMap = false;

                             showMoveToUnlockLevel = true;
                         }
                     }
                 }
             }

             if (!showMoveToUnlockLevel && !levelGame.mapScroller.EnableMap)
             {
                 levelGame.mapScroller.EnableMap = true;
             }

         }

        /// <summary>
        /// Sequences the post-game dialogs; each wait yields one frame at a time until its flag
        /// flips. With no hearts, no unlimited mode and a gift due for the last level, it first
        /// shows the heart gift and then, for an unrated player, the rating dialog. Menu entries
        /// stop after that. After 0.2 s, a win that left the next level locked unlocks and saves
        /// that level, walks the unlock dialogs and hands off to the marker move. Otherwise the
        /// default status bar is shown.
        /// </summary>
        private IEnumerator prepGamePlayerMove()
        {
            
            bool isUnlimited = playerProfile.m_playerUnlimitedLife.IsUnlimitedHealthMode;
            PlayerInventory inventory = playerProfile.m_inventory;

            int lastLevel = levelGame.levelManager.getLastUnlockLevel();
            bool enoughHeart = inventory.GetItemCount(InventoryItemType.Name.Heart) > 0;

            if (!enoughHeart && !isUnlimited && playerProfile.IsShowAwardHearthGift(lastLevel))
            {
                bool showGiftOver = false;
                // The gift callback either chains the rating dialog or ends the wait directly.
                // Both lambdas capture showGiftOver, so the loop below sees the change.
                RewardHealthGiftDialogInfo gDialogInfo = new RewardHealthGiftDialogInfo(5, delegate(int requestCode, object data)
                    {
                        if (!playerProfile.IsPlayerRated())
                        {
                            levelGame.showDialog(new EvaluateRateDialogInfo(
                                (int rc, object dt) =>
                                {
                                    showGiftOver = true;// show encourage setting
                                }));
                        }
                        else
                        {
                            showGiftOver = true;
                        }
                    }, false);
                levelGame.showDialog(gDialogInfo);

                while (!showGiftOver)
                {
                    yield return null;
                }
            }

            if (this._curSceneSetting == null)
            {
                yield break;
            }

            yield return new WaitForSeconds(0.2f);

            LevelSceneSettings playSettings = _curSceneSetting as LevelSceneSettings;
            if (playSettings != null)
            {
                GamePlayResult playResult = playSettings.gamePlayResult;
                bool isWin = playResult.isWin();
                // levelName is the next level here, one past the played level;
                // playResult.levelName still names the played one.
                int levelName = playResult.levelName+1;
                LevelManagerService levelMg = levelGame.levelManager;
                if (isWin)
                {
                    bool locked = levelMg.getLevelStatus(levelName).isLocked;
                    bool isRated = playerProfile.IsPlayerRated();
                    if (!isRated)
                    {
                        // The rating dialog appears only when this win actually opened a new level
                        // and the profile asks for a rating at the played level. The flag is reset
                        // first so an earlier result cannot end the wait.
                        if (locked && playerProfile.IsNeedShowEvaluateDialog(playResult.levelName))
                        {//show evaluate Rate dialog

                            this._IsEvalateRate = false;
                            EvaluateRateDialogInfo di = new EvaluateRateDialogInfo();
                            levelGame.showDialog(di);
                            while (!this._IsEvalateRate)
                            {
                                yield return null;
                            }
                        }
                    }
                    // When the played level was the last available one, nothing is unlocked and
                    // the flow ends with the default status bar.
                    if (!levelMg.isAvailableLevel(levelName))
                    {
                        showDefaultStatusBar(); 
                        yield break;
                    }
                    
                    if (locked)
                    {
                        //an action call when a level unlock

                        //1.save level data
                        levelMg.unlockLevel(levelName);
                        levelMg.saveLevelData(levelName, true);

                        AN_GameAnalytics.SetPlayerLevel(levelName);

                        //2.submit score(just let user know where dump)
                        FacebookManager.Instance.SubmitScore(levelName);


                        //3.check have unlock prop dialog
                        UnlockPropInfoList unLuckProp = this.gameResourceManager.getUnluckPropsInfo();
                        // A null result means the new level grants no prop, and the dialog is
                        // skipped; the friend check below works the same way.
                        UnlockPropInfo info = unLuckProp.existUnluckLevel(levelName);
                        if (info != null)
                        {
                            this._IsUnlockProp = false;
                            UnluckPropDialogInfo di = new UnluckPropDialogInfo(info);
                            levelGame.showDialog(di);
                            while (!this._IsUnlockProp)
                            {
                                yield return null;
                            }
                        }

                        //have unlock animal friend dialog
                        UnlockAnimalFriendInfoList unLuckAnimal = this.gameResourceManager.getUnlockAnimalFriendInfo();
                        UnlockAnimalFriendInfo unLuckAnimalInfo = unLuckAnimal.existUnluckLevel(levelName);
                        if (unLuckAnimalInfo != null)
                        {
                            this._IsUnlockFriend = false;
                            UnlockFriendDialogInfo di = new UnlockFriendDialogInfo(unLuckAnimalInfo);
                            levelGame.showDialog(di);
                            while (!this._IsUnlockFriend)
                            {
                                yield return null;
                            }
                        }


                        //5.check have unlucky roll
                        bool isFirstPassLuckyRoll = playerProfile.IsFirstPassLuckyRollLevel();

                        int startActiveLevel = playerProfile.m_LuckyRollStartLevel;
                        // Needs the profile's first-pass flag, a played level at or above
                        // m_LuckyRollStartLevel and at least 3 stars. The profile is marked right
                        // after showing. _isFirstPassLuckyRollLevel lets onDialogResultHandler
                        // tell this dialog apart from lucky rolls opened elsewhere.
                        if (isFirstPassLuckyRoll && playResult.levelName >= startActiveLevel
                            && playResult.stars>=3)
                        {
                            int consumeCoin = playerProfile.m_LuckyRollCoinStart;
                            if (!localPushManager.isLuckyRollCountDownning)
                            {
                                AN_GamePushProxy.StartCountdown((int)LocalPushManager.LocalPushType.Type_LuckyRoll);
                            }
                            else
                            {
                                consumeCoin = GameDataService.Instance.GetInt(
                                    "LuckRollConSume", playerProfile.m_LuckyRollCoinStart);
                            }
                            this._IsPassFirstLuckyRoll = false;
                            LuckyRollDialogInfor di =
                                new LuckyRollDialogInfor(levelGame.luckyRollManager, true, consumeCoin);
                            levelGame.showDialog(di);
                            playerProfile.MarkFirstPassLuckyRollLevel();
                            _isFirstPassLuckyRollLevel = true;

                            while (!this._IsPassFirstLuckyRoll)
                            {
                                yield return null;
                            }
                        }

                        
                        //6.move pipi to next play
                        //show play message
                        StartCoroutine(movePipiToUnlock());
                        // The marker move runs as its own coroutine, so this one ends without the
                        // default status bar; the play dialog appears when the marker arrives.
                        yield break;
                    }
                }
            }
            showDefaultStatusBar();
        }


        /// <summary>
        /// After 0.5 s, registers showPlayDialog as the arrival callback and starts the move;
        /// OnFinishUnLoadScene clears the callback again.
        /// </summary>
        IEnumerator movePipiToUnlock()
        {
            yield return new WaitForSeconds(0.5f);
            levelGame.pipiMove.registerMoveArrived(showPlayDialog);
            levelGame.pipiMove.startToNextLevel();

        }

        /// <summary>
        /// Receives the level the marker reached, re-enables the map scrolling that
        /// handlePlayResult turned off, and opens that level's play dialog.
        /// </summary>
        void showPlayDialog(int level)
        {
            if (!this.levelGame.mapScroller.EnableMap)
            {
                levelGame.mapScroller.EnableMap = true;
            }

            levelGame.showGamePlayDialog(level);
        }

        /// <summary>
        /// Hands levelGame to every active object tagged LevelItem; each of them must carry a
        /// LevelItem component.
        /// </summary>
        private void initLevelItemes()
        {
            GameObject[] levelItemes = GameObject.FindGameObjectsWithTag("LevelItem");

            foreach (GameObject levelItemgameObj in levelItemes)
            {
                LevelItem levelItem = levelItemgameObj.GetComponent<LevelItem>();
                levelItem.init(levelGame);
            }
        }

        //start to load game.
        private void startLoadGame()
        {
            // Runs during pre-setup, after handlePlayResult has saved the result, so the marker
            // starts from the updated last unlocked level.
            levelGame.getGameDataServer();
            levelGame.pipiMap.loadLevelMaps();
            initLevelItemes();
            levelGame.levelLayoutScene.startLayoutUI(levelGame);

            //pipiMove must from last level.
            levelGame.pipiMove.init(levelGame.levelManager.getLastUnlockLevel());
        }

        /// <summary>
        /// Ignored during a scene transition; otherwise loads the main menu with null settings and
        /// a 0.25 s delay.
        /// </summary>
        void OnGoBackEventHandle(OnGoBackEvent e)
        {
            SceneManagerService sceneManager = SceneManagerService.Instance;
            if (sceneManager.IsInSceneTransition)
            {
                return;
            }
            else
            {
                sceneManager.LoadScene(SceneInfo.Type.MainMenu, null, 0.25f);
            }
        }

        /// <summary>
        /// Routes dialog results. The start-game dialog either enters a level (result -1) or
        /// invites or logs into Facebook (result 1). The other four types set the flags that
        /// prepGamePlayerMove polls.
        /// </summary>
        void onDialogResultHandler(OnDialogResultEvent e)
        {
            if (e.type == DialogType.Type.StartGame)
            {
                GamePlayDialogInfo settings = e.data as GamePlayDialogInfo;
                if (settings == null)
                {
                    Debug.LogWarning("on game play button press ,but it unset dialog info!");
                }

                int requestCode = e.resultCode;
                if (requestCode == -1)
                {//enter level scene

                    SceneManagerService sceneManager = SceneManagerService.Instance;
                    if (sceneManager.IsInSceneTransition)
                    {
                        return;
                    }
                    PlaySceneEntrySettings gamePlaySettings = settings.settings as PlaySceneEntrySettings;
                    List<PreGameBoosterType> preGameSelectItems = settings.getPreGameBooster();
                    // Any selected pre-game booster consumes one Award10 item, however many
                    // boosters were picked. Analytics records the unit price; for example, 300
                    // coins for 3 items gives 100.
                    if (preGameSelectItems.Count != 0)
                    {
                        //subtract newbee prop
                        PlayerInventory inventory = UserProfileManager.Instance.
                            GetPlayer().m_inventory;
                        inventory.ConsumeItem(InventoryItemType.Name.Award10, 1);

                        //record for analytics
                        ReplenishmentPropsInfoList propsInfo = gameResourceManager.getSalePropsInfo();
                        ReplenishmentPropsInfo propInfo = propsInfo.getInfoByName(InventoryItemType.Name.Award10);
                        int unitCoin = propInfo.spentCoin / propInfo.replenishmentNumber;

                        AN_GameAnalytics.UseProp(InventoryItemType.TypeToName(InventoryItemType.Name.Award10), 1, unitCoin);
                    }

                    // The dialog's boosters are appended to the entry settings that the game-play
                    // scene receives.
                    gamePlaySettings.PreGameBooster.AddRange(settings.getPreGameBooster());


                    //lost focus band
                    AN_VungleAdProxy.hideBanner();


                    // Loads the game-play scene after 0.5 s and spends a heart.
                    StartCoroutine(ShowLevelScene(0.5f, gamePlaySettings));

                }
                else if (requestCode == 1)
                {//facebook invitation

                    bool isLogin = facebookManager.isLogin();

                    if (isLogin)
                    {

                        facebookManager.SendInv("hello", "Play with me!");
                    }
                    else
                    {
                        facebookManager.Connect();
                    }
                }
            }
            else if (e.type == DialogType.Type.LuckyRollDialog)
            {//if unlock level and play pass 3 start ,and ptivity the first tiome

                int requestCode = e.resultCode;
                // Result 0 counts only when prepGamePlayerMove opened this dialog, so a lucky roll
                // shown from a push or the menu does not end its wait.
                if (requestCode==0 && this._isFirstPassLuckyRollLevel)
                {
                    this._IsPassFirstLuckyRoll = true;
                    this._isFirstPassLuckyRollLevel = false;
                }
            }
            else if (e.type == DialogType.Type.UnlockProp)
            {
                this._IsUnlockProp = true;
            }
            else if (e.type == DialogType.Type.UnlockFriend)
            {
                this._IsUnlockFriend = true;
            }
            else if (e.type == DialogType.Type.EvaluateRate)
            {
                this._IsEvalateRate = true;
            }
        }

        /// <summary>
        /// Requests the game-play load first. Then, in the same frame, it spends one heart unless
        /// the player is in unlimited mode, marks the status bar as in-game and blocks app quit.
        /// For a first-game player entering level 1, it also calls markPlayerIsFirstGame.
        /// </summary>
        IEnumerator ShowLevelScene(float delay, SceneSettings settings)
        {
            PlaySceneEntrySettings gamePlayerSettings = settings as PlaySceneEntrySettings;

            SceneManagerService.Instance.LoadScene(SceneInfo.Type.GamePlay, settings, delay);

            PlayerProfile playerProfile = UserProfileManager.Instance.GetPlayer();
            //if is not unlimited heart consumer heart
            bool isUnlimited = playerProfile.m_playerUnlimitedLife.IsUnlimitedHealthMode;

            if (!isUnlimited)
            {
                playerProfile.ConsumeHealth(1);
            }

            //StatusBarManager has play menu tips
            StatusBarManager.IsGameInterface = true;

            //not allow game quit
            AN_GamePushProxy.AllowGameQuit(false);

            if (playerProfile.PlayerIsFirstGame())
            {
                if (gamePlayerSettings.LevelIndex == 1)
                {
                    playerProfile.markPlayerIsFirstGame();
                }
            }

            yield break;

        }
        /// <summary>
        /// Wait flags for prepGamePlayerMove. Each is set false before its dialog opens and set
        /// true by onDialogResultHandler when that dialog type reports a result.
        /// </summary>
        bool _IsPassFirstLuckyRoll = false;
        bool _isFirstPassLuckyRollLevel = false;
        bool _IsUnlockProp = false;
        bool _IsUnlockFriend = false;
        bool _IsEvalateRate = false;
    }
}
