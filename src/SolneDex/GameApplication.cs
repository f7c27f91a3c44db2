/*
 * Persistent root object that runs a one-time startup sequence and routes app-wide events. Awake
 * publishes it as the static Instance and keeps it across scene loads. Start launches a coroutine
 * that sets up tweening, caps the frame rate at 60 and turns off camera mouse events. It then
 * waits for the GameServiceManager on the same object to load services, pre-fills the grid row
 * pool, waits a second, publishes the inventory init event and sets open mode off. isKernelLoaded
 * becomes true only after all of these steps.
 */
using System.Collections;
using DG.Tweening;
using Facebook.Unity;
using SolneDex.Bubble;
using SolneDex.Bubble.Play;
using UnityEngine;

namespace SolneDex
{
    public class GameApplication : MonoBehaviour
    {
        private EventDispatcher _mainEventDispatcher;

        public bool isKernelLoaded { get; private set; }

        public GameServiceManager GameService { get; private set; }

        internal EventDispatcher MainEventDispatcher
        {
            // The dispatcher is created on first access, so OnEvent and Publish work even before
            // StartLoad runs.
            get { return _mainEventDispatcher ?? (_mainEventDispatcher = new EventDispatcher()); }
        }

        public static GameApplication Instance { get; private set; }

        void Awake()
        {
            // Any later GameApplication overwrites this reference without a check.
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            if (!isKernelLoaded)
            {
                StartCoroutine(StartLoad());
            }
        }

        public void DisableMouse()
        {
            Camera[] sceneCameras = Camera.allCameras;
            foreach (Camera sceneCamera in sceneCameras)
            {
                // A zero mask lets no layer trigger mouse events on this camera. Only cameras
                // listed at the moment of this call are changed.
                sceneCamera.eventMask = 0;
            }
        }

        IEnumerator StartLoad()
        {
            DOTween.Init();
            Application.targetFrameRate = 60;
            DisableMouse();

            GameService = GetComponent<GameServiceManager>();

            // Level caching and the inventory event come after this line because they rely on the
            // loaded services.
            yield return StartCoroutine(GameService.StartLoadServices(this));

            CacheLevelData();

            yield return new WaitForSeconds(1.0f);
            InitInventory();

            var isUnlockMode = false;
            SingletonMonoBehavior<GameDataService>.Instance.SetBool("OpenMode", isUnlockMode);
            SingletonMonoBehavior<LevelManagerService>.Instance.setUnlockAllLevel(isUnlockMode, isUnlockMode);
            isKernelLoaded = true;

            Debug.Log("kernel is loaded");
            Debug.Log("persistentDataPath =" + Application.persistentDataPath);
        }

        void InitInventory()
        {
            Publish(new OnInitInventoryEvent());
        }

        void RemoveResource()
        {
            var kernelUIRootGo = GameObject.FindGameObjectWithTag("KernelUIRoot");
            DestroyImmediate(kernelUIRootGo);
            Resources.UnloadUnusedAssets();
        }

        private void CacheLevelData()
        {
            var levelData = LevelData.Instance;

            var maxCachedRowCount = 500;

            var bubbleRow = new System.Collections.Generic.List<GridListRow<BubbleItem>>();
            var rowPool = levelData.gridList.rowPool;
            // All 500 rows are taken before any is released, so the pool must hold 500 distinct
            // rows. Releasing them keeps the rows for later reuse.
            while (maxCachedRowCount-- > 0)
            {
                var row = rowPool.Get();
                bubbleRow.Add(row);
            }
            while (bubbleRow.Count > 0)
            {
                rowPool.Release(bubbleRow[0]);
                bubbleRow.RemoveAt(0);
            }
        }

        internal EventDispatcher.EventCallback<TEvent> OnEvent<TEvent>()
        {
            return MainEventDispatcher.OnEvent<TEvent>();
        }

        internal void Publish<TEvent>(TEvent eventMessage, bool nextFrame = false)
        {
            MainEventDispatcher.Publish(eventMessage, nextFrame, false);
        }
    }
}
