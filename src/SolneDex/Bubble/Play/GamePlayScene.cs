/*
 * Acts as the gameplay scene's hub: it holds the inspector-assigned subsystems, exposes them
 * through read-only properties and a static Instance, and keeps the flags that gate play. Awake
 * subscribes handlers for the scene's game events. During setup, PreSetupSceneAsync starts
 * DoStartGame, which waits for the UI layout, publishes the level setup and load events, then
 * waits until IsGameRunning becomes true. That happens once a level-loaded event reaches
 * OnLevelLoaded, which publishes the start and resume events. Players can shoot only after the
 * game-start cut scene finishes and CanPlayerShoot's checks pass.
 */
using System.Collections.Generic;
using SolneDex.Bubble.Audio;
using UnityEngine;
using UnityEngine.Analytics;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Every serialized field below must be assigned in the scene, because the properties return
    /// them without checking for null.
    /// </summary>
    public class GamePlayScene : BaseScene
    {
        [SerializeField] private GameObject EventSystem;
        [SerializeField] private GameLevel _gameLevel;
        [SerializeField] private BubbleManager _bubbleMananger;
        [SerializeField] private PlaySceneUI _playSceneUI;
        [SerializeField] private LevelModifyManager _levelModifyManager;
        [SerializeField] private GameObject _objectRoot;
        [SerializeField] private BubbleFinder _bubbleFinder;
        [SerializeField] private LevelScroll _levelScroll;
        [SerializeField] private PlaySceneCutSceneManager _cutSceneManager;
        [SerializeField] private EnvColliderManager _envCollider;
        [SerializeField] private LevelTransform _levelTransform;
        [SerializeField] private GameObject _gamePlayServices;
        [SerializeField] private BubbleShooterManager _bubbleShooter;
        [SerializeField] private RandomBubbleManager _randomBubbleManager;
        [SerializeField] private PlaySceneInventory _inventoryBar;
        [SerializeField] private Camera _mainCamera;

        public int defaultLevelIndexForTest = 1;
        [SerializeField] private BubbleTracker _bubbleTracker;
        [SerializeField] private BubbleSpriteManager _spriteManager;
        [SerializeField] private BubbleFountain _bubbleFountain;
        [SerializeField] private ComboTracker _comboTracker;
        [SerializeField] private BubbleScoreManager _scoreManager;
        [SerializeField] private GameObject _canvasRoot;
        [SerializeField] private GamePlayBackground _background;
        [SerializeField] private BubbleTimerManager _bubbleTimerManager;
        [SerializeField] private PlayerActor _playerActor;
        [SerializeField] private PipiActorAnimatorEntity _pipiActor;

        /// <summary>
        /// Set in Awake, so it is null before this component awakes, and a later instance's Awake
        /// replaces it.
        /// </summary>
        public static GamePlayScene Instance { get; private set; }

        public override SceneInfo.Type SceneType
        {
            get { return SceneInfo.Type.GamePlay; }
        }

        internal GameLevel gameLevel
        {
            get { return _gameLevel; }
        }

        public BubbleManager bubbleMananger
        {
            get { return _bubbleMananger; }
        }

        public PlaySceneUI playSceneUI
        {
            get { return _playSceneUI; }
        }

        public LevelModifyManager levelModifyManager
        {
            get { return _levelModifyManager; }
        }

        public GameObject objectRoot
        {
            get { return _objectRoot; }
        }

        internal BubbleFinder bubbleFinder
        {
            get { return _bubbleFinder; }
        }

        public LevelScroll levelScroll
        {
            get { return _levelScroll; }
        }

        /// <summary>
        /// Unlike the other accessors, this has no serialized field and forwards to the factory's
        /// own static instance.
        /// </summary>
        public BubbleEntityFactory prefabFactory
        {
            get { return BubbleEntityFactory.Instance; }
        }

        public PlaySceneCutSceneManager cutSceneManager
        {
            get { return _cutSceneManager; }
        }

        public EnvColliderManager envCollider
        {
            get { return _envCollider; }
        }

        public LevelTransform levelTransform
        {
            get { return _levelTransform; }
        }

        public GameObject gamePlayServices
        {
            get { return _gamePlayServices; }
        }

        public BubbleShooterManager bubbleShooter
        {
            get { return _bubbleShooter; }
        }

        public RandomBubbleManager randomBubbleManager
        {
            get { return _randomBubbleManager; }
        }

        public PlaySceneInventory inventoryBar
        {
            get { return _inventoryBar; }
        }

        public Camera mainCamera
        {
            get { return _mainCamera; }
        }

        /// <summary>
        /// Set from outside this class; CanPlayerShoot treats a null mode as "cannot shoot".
        /// </summary>
        public GameMode gameMode { get; set; }

        public bool IsPlayerCanPlay { get; private set; }
        public bool IsGameStarted { get; private set; }
        public bool IsGamePaused { get; private set; }

        public bool IsGameLoading { get; private set; }

        /// <summary>
        /// Polled by DoStartGame to hold back level loading until the UI layout has finished.
        /// </summary>
        public bool IsInSceneLayout
        {
            get { return playSceneUI.IsLayouting; }
        }


        public BubbleTracker bubbleTracker
        {
            get { return _bubbleTracker; }
        }

        public BubbleSpriteManager spriteManager
        {
            get { return _spriteManager; }
        }

        public BubbleFountain bubbleFountain
        {
            get { return _bubbleFountain; }
        }

       

        /// <summary>
        /// Has no serialized backing field, so it stays null until some other code assigns it.
        /// </summary>
        public BubbleCollectorManagerBase bubbleCollector { get; set; }

        public ComboTracker comboTracker
        {
            get { return _comboTracker; }
        }

        public BubbleScoreManager scoreManager
        {
            get { return _scoreManager; }
        }

        public GameObject canvasRoot
        {
            get { return _canvasRoot; }
        }

        public GamePlayBackground background
        {
            get { return _background; }
        }

        public BubbleTimerManager bubbleTimerManager
        {
            get { return _bubbleTimerManager; }
        }

        public PlayerActor playerActor
        {
            get { return _playerActor; }
        }

        public PipiActorAnimatorEntity m_pipiActor
        {
            get { return _pipiActor; }
        }

        private void Awake()
        {
            Instance = this;
            // Only this handler is registered through SubscribePost; the others use Subscribe.
            this.OnEvent<OnLevelLoadedEvent>().SubscribePost((OnLevelLoadedEvent e) => OnLevelLoaded(e));
            this.OnEvent<OnGameLoadedEvent>().Subscribe((OnGameLoadedEvent e) => OnGameLoaded(e));
            this.OnEvent<OnGameResumeEvent>().Subscribe((OnGameResumeEvent e) => onGameResume(e));
            this.OnEvent<OnGameStartEvent>().Subscribe((OnGameStartEvent e) => OnGameStart(e));
            this.OnEvent<OnGameExitEvent>().Subscribe((OnGameExitEvent e) => onGameExit(e));
            this.OnEvent<OnGamePauseEvent>().Subscribe((OnGamePauseEvent e) => onGamePause(e));
            this.OnEvent<OnSetupLevelDataEvent>().Subscribe((OnSetupLevelDataEvent e) => OnSetupLevelData(e));
            this.OnEvent<OnCutSceneFinishEvent>().Subscribe((OnCutSceneFinishEvent e) => OnCutSceneFinish(e));
            this.OnEvent<OnPlayResultChangedEvent>().Subscribe((OnPlayResultChangedEvent e) => OnPlayResultChanged(e));
        }

        private void OnPlayResultChanged(OnPlayResultChangedEvent e)
        {
            
        }

        private void OnCutSceneFinish(OnCutSceneFinishEvent e)
        {
            // Only the game-start cut scene unlocks input; other cut scene types leave
            // IsPlayerCanPlay unchanged.
            if (e.cutScene.type == PlaySceneCutSceneManager.CutSceneType.OnGameStart)
            {
                IsPlayerCanPlay = true;
                this.Publish(new OnPlayerCanPlayEvent());
            }
        }

        private void OnLevelLoaded(OnLevelLoadedEvent e)
        {
            // The flag makes OnGameStartEvent go out only for the first loaded level; nothing in
            // this class sets IsGameStarted back to false, so later loads publish only the resume
            // event.
            if (!IsGameStarted)
            {
                IsGameStarted = true;
                this.Publish(new OnGameStartEvent());
            }

            // Published on every load, so a game paused before a reload is unpaused by it.
            this.Publish(new OnGameResumeEvent());
        }

        private void OnGameLoaded(OnGameLoadedEvent e)
        {
        }

        private void OnSetupLevelData(OnSetupLevelDataEvent e)
        {
            
        }

        private void onGameResume(OnGameResumeEvent e)
        {
            IsGamePaused = false;
        }

        private void onGamePause(OnGamePauseEvent e)
        {
            IsGamePaused = true;
        }

        /// <summary>
        /// Plain flag setters for the loading state; this class only stores the value and never
        /// reads it.
        /// </summary>
        public void startLoadGame()
        {
            IsGameLoading = true;
        }

        public void endLoadGame()
        {
            IsGameLoading = false;
        }

        /// <summary>
        /// Both flags must agree: before the first level loads, started is false, so the result is
        /// false; once started, a pause event makes it false until the next resume.
        /// </summary>
        public bool IsGameRunning
        {
            get { return IsGameStarted && !IsGamePaused; }
        }

        private void OnGameStart(OnGameStartEvent e)
        {
            // The player's input is locked here and unlocked again only by OnCutSceneFinish when
            // the game-start cut scene ends.
            AN_GameAnalytics.EntryLevel(PlaySceneSettings.Instance.levelIndex);
            IsPlayerCanPlay = false;
            UserProfileManager.Instance.GetPlayer().IncreasePlayCount();
        }

        private void onGameExit(OnGameExitEvent e)
        {
        }

        /// <summary>
        /// Each null check guards the dereference on the next line, so the checks must stay in this
        /// order.
        /// </summary>
        public bool CanPlayerShoot()
        {
            if (gameMode == null) return false;

            if (gameMode.m_gamePlayTarget == null) return false;

            // A target that has already been acquired blocks further shots, even while the game
            // state is still Playing.
            if (gameMode.m_gamePlayTarget.isTargetAcquired) return false;

            if (gameMode.m_curGameState != GameState.Playing) return false;

            // Even when the mode allows play, a running game and no cut scene that blocks firing
            // are still required.
            return IsGameRunning && !cutSceneManager.IsCutSceneStopPlayerFireBubble;
        }

        public override void OnFinishUnLoadScene()
        {
            base.OnFinishUnLoadScene();
        }

        /// <summary>
        /// The coroutine is started rather than awaited, so OnFinishPreSetupScene is called right
        /// away while DoStartGame keeps polling over later frames.
        /// </summary>
        public override System.Collections.IEnumerator PreSetupSceneAsync(SceneSettings settings)
        {
            StartCoroutine(DoStartGame());
            OnFinishPreSetupScene(settings);
            yield break;
        }

        public override void OnFinishSetupScene()
        {
            // The scene root is reset to the origin and its camera is switched on before the base
            // setup completes.
            transform.localPosition = Vector3.zero;
            mainCamera.enabled = true;


            string eventName = "PlayLevel";
            // The level index is sent as a string under "levelName"; for example, index 3 is sent
            // as "3".
            Dictionary<string, object> eventPara = new Dictionary<string, object>
            {
                {"levelName", PlaySceneSettings.Instance.levelIndex.ToString()}
            };

            UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventPara);


            base.OnFinishSetupScene();
        }

        System.Collections.IEnumerator DoStartGame()
        {
            playSceneUI.StartLayout();
         
            // This gives the layout one frame to begin before IsInSceneLayout is polled.
            yield return null;

            while (IsInSceneLayout)
            {
                yield return null;
            }

            this.Publish(new OnGameEnterEvent());
            // Level data is published before OnLoadLevelEvent, so handlers of the setup event see
            // the level definition before loading starts.
            this.Publish(new OnSetupLevelDataEvent() {levelDefinition = PlaySceneSettings.Instance.levelDefinition});

            this.Publish(new OnLoadLevelEvent());
            this.Publish(new OnStatusBarVisibleEvent() {featureFlag = 8}); // tell hud prepare to hide info


            // This loop ends only after OnLevelLoaded has marked the game started and no pause is
            // in effect, so if no level-loaded event arrives, the music and the scene-ready event
            // never happen.
            while (!IsGameRunning)
            {
                yield return null;
            }

            // A full collection is forced after loading, and one more frame passes before the
            // music starts.
            System.GC.Collect();
            yield return null;

            
            AudioManager.Instance.PlayMusic(MusicType.GamePlay);
            // Published last, after the gameplay music has started.
            this.Publish(new OnSceneReadyEvent());
        }


        System.Collections.IEnumerator GameExit()
        {
            yield break;
        }
    }
}
