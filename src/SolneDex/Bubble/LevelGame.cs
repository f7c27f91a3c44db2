/*
 * Coordinates the level-select scene. It lazily finds and caches the services and components the
 * map needs, chooses which dialog opens when a level is picked, and drives status bar visibility
 * through events published on LevelScene.Instance. Each accessor resolves its target on first
 * read, from a singleton, a component on this GameObject or a tagged scene object, and reuses it
 * afterwards. registerAllEvent gathers the onScroll handlers of tagged level items, spine items,
 * backgrounds and particle maps into one OnScroll delegate, so a single call with the visible
 * bounds reaches all of them. showGamePlayDialog checks hearts, then either offers a heart refill
 * or prepares the play dialog and unlocks content tied to that level.
 */
using UnityEngine;
using SolneDex;
using SolneDex.Bubble.Dialog;
using DG.Tweening;

namespace SolneDex.Bubble
{
    public class LevelGame : MonoBehaviour
    {
        private GameServiceManager _gameData;
        /// <summary>
        /// Fetched from GameApplication.Instance on the first call and cached; later calls return
        /// the same reference.
        /// </summary>
        public GameServiceManager getGameDataServer()
        {
            if (_gameData == null)
            {
                _gameData = GameApplication.Instance.GameService;
            }
            return _gameData;
        }

        public LevelSpineItem JD1Floe1;

        public LevelSpineItem DoubleSheep;
        /// <summary>
        /// Invoked with the currently visible bounds when the map scrolls; registerAllEvent builds
        /// its handler chain.
        /// </summary>
        public delegate void OnScroll(Bounds visibleBounds);
        public delegate void OnSelectItem(DialogInfo di);
        private bool _isInLayout;

        private TextureManagerService _globalTextureManager;
        private LevelManagerService _globalLevelManager;
        public PlayerMove _pipiMove;
        private LevelBackgroudLoader _levelBgLoader;
        private MapScroller _mapScroller;

        private LevelSceneLayout _levelLayoutScene;
        private LuckyRollManager _luckyRollManager;

        private PipiMap _pipiMap;
        public OnScroll onscroll;
        public OnSelectItem onSelect;
        public bool isInLayout
        {
            set { _isInLayout = value; }
            get { return _isInLayout; }
        }
        public TextureManagerService globalTextureManager
        {
            get
            {
                if (_globalTextureManager == null)
                {
                    _globalTextureManager = SingletonMonoBehavior<TextureManagerService>.Instance;
                }
                return _globalTextureManager;
            }
        }
        public LevelManagerService levelManager
        {
            get
            {
                if (_globalLevelManager == null)
                {
                    _globalLevelManager = SingletonMonoBehavior<LevelManagerService>.Instance;
                }
                return _globalLevelManager;
            }
        }
        public PlayerMove pipiMove
        {
            get
            {
                if (_pipiMove == null)
                {
                    _pipiMove = gameObject.GetComponent<PlayerMove>();

                }
                return _pipiMove;
            }

        }

        public LevelBackgroudLoader levelBgLoader
        {
            get
            {
                if (_levelBgLoader == null)
                {
                    _levelBgLoader = gameObject.GetComponent<LevelBackgroudLoader>();
                }

                return _levelBgLoader;
            }
        }
        /// <summary>
        /// FindGameObjectWithTag returns null when nothing is tagged MapScroller, and the
        /// GetComponent call then throws.
        /// </summary>
        public MapScroller mapScroller
        {
            get
            {
                if (_mapScroller == null)
                {
                    _mapScroller = GameObject.FindGameObjectWithTag("MapScroller").GetComponent<MapScroller>();
                }

                return _mapScroller;
            }
        }

        public LevelSceneLayout levelLayoutScene
        {
            get
            {
                if (_levelLayoutScene == null)
                {
                    _levelLayoutScene = gameObject.GetComponent<LevelSceneLayout>();
                }

                return _levelLayoutScene;
            }
        }
        public LuckyRollManager luckyRollManager
        {
            get
            {
                if (_luckyRollManager == null)
                {
                    _luckyRollManager = gameObject.GetComponent<LuckyRollManager>();
                }

                return _luckyRollManager;
            }
        }

        /// <summary>
        /// Uses the same lookup pattern as mapScroller, but with the MapRoot tag and the PipiMap
        /// component.
        /// </summary>
        public PipiMap pipiMap
        {
            get
            {
                if (_pipiMap == null)
                {
                    _pipiMap = GameObject.FindGameObjectWithTag("MapRoot").GetComponent<PipiMap>();
                }
                return _pipiMap;
            }
        }

        public OnScroll scroll
        {
            get
            {
                return onscroll;
            }
            set
            {
                onscroll = value;
            }
        }

        /// <summary>
        /// Adds to the existing select handlers rather than replacing them, so registering the same
        /// method twice calls it twice.
        /// </summary>
        public void registerSelectItem(OnSelectItem item)
        {
            onSelect += item;
        }

        /// <summary>
        /// The status bar is updated for this dialog type first; only then is the show event
        /// published.
        /// </summary>
        public void showDialog(DialogInfo di)
        {
            updateSystemBar(di);
            LevelScene.Instance.Publish(new OnShowDialogUIEvent(di));

        }
        /// <summary>
        /// For the listed dialog types, hides the bars selected by flag value 14, then shows
        /// StatusBarType.CommonBar; any other dialog type leaves the status bar unchanged.
        /// </summary>
        private void updateSystemBar(DialogInfo di)
        {
            switch (di.dialogType)
            {
                case DialogType.Type.Shop:
                case DialogType.Type.BuyHeart:
                case DialogType.Type.StartGame:
                case DialogType.Type.Replenishment:
                case DialogType.Type.FailToBuy:
                case DialogType.Type.ChallengeDialog:
                case DialogType.Type.DiscountDialog:
                case DialogType.Type.FacebookRate:
                case DialogType.Type.EvaluateRate:
                case DialogType.Type.RewardHealthGift:
                case DialogType.Type.UnLimitedHealthDialog:
                case DialogType.Type.UnlockFriend:
                case DialogType.Type.LoginFacebook:
                case DialogType.Type.UnlockProp:
                case DialogType.Type.LuckyRollDialog:
                    int flags = 14;
                    closeSystemBar(flags);
          
                    flags = StatusBarType.CommonBar;
                    showSystemBar(flags);
                    break;
            }
        }

        /// <summary>
        /// Once subscribed, onDialogDismissCompleted shows the bars for flag value 14 again after
        /// all dialogs close, undoing the hide done in updateSystemBar.
        /// </summary>
        public void registerDialogDismissEvent()
        {
            LevelScene.Instance.OnEvent<OnAllDialogDismissedEvent>().Subscribe(onDialogDismissCompleted);
        }
        private void onDialogDismissCompleted(OnAllDialogDismissedEvent e)
        {
            int flags = 14;
            showSystemBar(flags);
        }
        /// <summary>
        /// Both helpers only publish an event that carries the flag; the showing or hiding is done
        /// by whoever subscribes.
        /// </summary>
        public void showSystemBar(int flag)
        {
            LevelScene.Instance.Publish(new OnStatusBarVisibleEvent() { featureFlag = flag });
        }
        public void closeSystemBar(int flag)
        {
            LevelScene.Instance.Publish(new OnStatusBarHidEvent() { featureFlag = flag });
        }

        //close-default
        public void showDefaultSceneSystemBar()
        {
            // Uses StatusBar.ALL_MASK instead of a dialog-specific flag value.
            int flag = StatusBar.ALL_MASK;
            LevelScene.Instance.Publish(new OnStatusBarVisibleEvent() { featureFlag = flag });
        }
        public void closeDefaultSceneSystemBar()
        {
            int flag = StatusBar.ALL_MASK;
            LevelScene.Instance.Publish(new OnStatusBarHidEvent() { featureFlag = flag });
        }
        /// <summary>
        /// With no hearts and unlimited-life mode off, opens a Replenishment dialog that sells
        /// hearts for coins. Otherwise it builds the play dialog from the level's status and its
        /// loaded level definition.
        /// </summary>
        internal void showGamePlayDialog(int level)
        {
            


            DialogInfo di = null;
            PlayerProfile player = SingletonMonoBehavior<UserProfileManager>.Instance.GetPlayer();
            PlayerInventory inv = player.m_inventory;


            bool isunlimited = player.m_playerUnlimitedLife.IsUnlimitedHealthMode;
            bool hasHeart = inv.GetItemCount(InventoryItemType.Name.Heart) > 0;
            if (!hasHeart && !isunlimited)
            {
                ResourceManager rm = SingletonMonoBehavior<ResourceManager>.Instance;
                ReplenishmentPropsInfoList withDiscountInfo = rm.getSalePropsInfo();
                di = new ReplenishmentDialogInfo(withDiscountInfo.getInfoByName(InventoryItemType.Name.Heart), false,
                DialogType.Type.Replenishment, PlayerProfile.ConsumeType.Coin, level);
            }
            else
            {
                ResourceManager rm = SingletonMonoBehavior<ResourceManager>.Instance;

                LevelStatus lvStatus = levelManager.getLevelStatus(level);
                //access game play dialog
                di = new GamePlayDialogInfo(lvStatus);

                // The as cast gives null if settings has another type, and the next line would
                // then throw.
                PlaySceneEntrySettings playSettings = di.settings as PlaySceneEntrySettings;
                playSettings.LevelDefinition = levelManager.loadLevel(level);

                // Copies the episode from the level status into the newly loaded level definition.
                playSettings.LevelDefinition.episodeIndex = lvStatus.episode;
                UnlockPropInfoList withUnluckInfo = rm.getUnluckPropsInfo();
                UnlockPropInfo unlock = withUnluckInfo.existUnluckLevel(level);


                UnlockAnimalFriendInfoList withUnluckFriendInfo = rm.getUnlockAnimalFriendInfo();
                UnlockAnimalFriendInfo unlockFriend = withUnluckFriendInfo.existUnluckLevel(level);

                // Entering a level linked to a prop unlocks that prop in the inventory if it is
                // still locked.
                if (unlock != null)
                {
                    if (inv.IsItemLock(unlock.propsType))
                    {
                        inv.SetItemLock(unlock.propsType , false);
                    }
                }

                if (unlockFriend != null)
                {
                    int typeName = (int)unlockFriend.typeName;
                    // Only type values 1 through 4 are cast to PipiFriendType, and only when that
                    // friend is not unlocked yet.
                    if (typeName > 0x00 && typeName < 0x05 && !PipiFriendHelper.IsUnLock((PipiFriendType)typeName))
                    {
                        
                        PipiFriendType  type = (PipiFriendType)typeName;
                        PipiFriendHelper.Unlock(type);
                  
                    }
                    
                    
                }
                

            }
        
           
            // Both branches assign di, so exactly one dialog is shown per call.
            showDialog(di);
        }
        //this function to collect the event
        public void registerAllEvent()
        {


            // Resetting scroll first makes repeated calls rebuild the chain from the current scene
            // instead of stacking handlers again.
            GameObject[] levelItemsV = GameObject.FindGameObjectsWithTag("LevelItem");
            this.scroll = null;
            foreach (GameObject levelItemObject in levelItemsV)
            {
                LevelItem levelItem = levelItemObject.GetComponent<LevelItem>();


                // The first level item starts the chain, and each later one is appended to it.
                if (this.scroll == null)
                {
                    this.scroll = new OnScroll(levelItem.onScroll);
                }
                else
                {
                    this.scroll += new OnScroll(levelItem.onScroll);
                }



            }

            {
                GameObject[] levelSpineItems = GameObject.FindGameObjectsWithTag("LevelSpineItem");
                foreach (GameObject spineItemObject in levelSpineItems)
                {
                    LevelSpineItem levelItem = spineItemObject.GetComponent<LevelSpineItem>();
                    this.scroll += new OnScroll(levelItem.onScroll);
                }
                // These two are public fields, not tag lookups, so they join the chain even when
                // untagged; if either is also tagged LevelSpineItem, its handler runs twice.
                this.scroll += new OnScroll(JD1Floe1.onScroll);
                this.scroll += new OnScroll(DoubleSheep.onScroll);


                // Background and particle-map handlers are added last, so on each scroll they run
                // after the level and spine items, since a delegate runs its handlers in the order
                // they were added.
                GameObject[] backs = GameObject.FindGameObjectsWithTag("MapBackground");
                foreach (GameObject back in backs)
                {
                    MapBackground map = back.GetComponent<MapBackground>();
                    this.scroll += new OnScroll(map.onScroll);
                }

                GameObject[] parts = GameObject.FindGameObjectsWithTag("ParticleMap");
                foreach (GameObject part in parts)
                {
                    ParticleMap particle = part.GetComponent<ParticleMap>();
                    this.scroll += new OnScroll(particle.onScroll);
                }

            }




        }

    }
}
