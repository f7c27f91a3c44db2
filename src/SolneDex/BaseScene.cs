/*
 * Base class for scenes that start only once the shared kernel is up. Start loads the kernel scene
 * additively when no GameApplication exists and waits until the kernel reports loaded. It then
 * subscribes to the scene-ready event, runs the OnKernelLoaded hook and announces itself on the
 * kernel dispatcher. Callers then drive the pre-setup, setup and unload coroutines, whose default
 * versions only set the matching completion flag. Overrides must call the matching OnFinish
 * method, or that flag never becomes true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace SolneDex
{
    public abstract class BaseScene : MonoBehaviour
    {
        public bool PreSetupSceneIsComplete { get; private set; }
        public bool SetupSceneIsComplete { get; private set; }
        public bool UnloadSceneIsComplete { get; private set; }
        public bool PreUnloadSceneIsComplete { get; private set; }

        private EventDispatcher _SceneEventDispatcher;
        internal EventDispatcher SceneEventDispatcher
        {
            // Created lazily on first use, so every subscription and publish on this scene shares
            // one dispatcher.
            get { return _SceneEventDispatcher ?? (_SceneEventDispatcher = new EventDispatcher()); }
        }

        private EventDispatcher KernelEventDispatcher
        {
            get { return GameApplication.Instance.MainEventDispatcher; }
        }

        internal EventDispatcher.EventCallback<TEvent> OnEvent<TEvent>()
        {
            return SceneEventDispatcher.OnEvent<TEvent>();
        }

        public void Publish<TEvent>(TEvent eventMessage, bool post = false, bool immediately = false)
        {
            SceneEventDispatcher.Publish(eventMessage, post, immediately);
        }

        /// <summary>
        /// Runs as a coroutine, since Unity accepts an IEnumerator Start.
        /// </summary>
        protected virtual IEnumerator Start()
        {
            if (GameApplication.Instance == null)
            {
                yield return Application.LoadLevelAdditiveAsync("KernelScene");
            }

            // Polls once per frame until the instance exists and reports isKernelLoaded, which
            // finishing the additive load alone does not guarantee.
            while (GameApplication.Instance == null || !GameApplication.Instance.isKernelLoaded)
            {
                yield return null;
            }

            this.OnEvent<OnSceneReadyEvent>().Subscribe((e) => OnSceneReady(e));
            OnKernelLoaded();

            KernelEventDispatcher.Publish(new OnSceneLoadedEvent() { scene = this });
        }

        public virtual void OnKernelLoaded()
        {
            Debug.Log("scene wait OnKernelLoaded");

        }

        public abstract SceneInfo.Type SceneType
        {
            get;
        }

        public virtual void OnFinishPreSetupScene(SceneSettings settings)
        {
            PreSetupSceneIsComplete = true;
        }

        public virtual IEnumerator PreSetupSceneAsync(SceneSettings settings)
        {
            OnFinishPreSetupScene(settings);
            yield break;
        }

        public virtual void OnFinishSetupScene()
        {
            SetupSceneIsComplete = true;
        }

        public virtual IEnumerator SetupSceneAsync()
        {
            OnFinishSetupScene();
            yield break;
        }

        public virtual void OnFinishUnLoadScene()
        {
            UnloadSceneIsComplete = true;
        }

        public virtual IEnumerator UnLoadSceneAsync()
        {
            OnFinishUnLoadScene();
            yield break;
        }

        internal virtual void OnSceneReady(OnSceneReadyEvent e)
        {
            // Removes the loading screen with a 0.5 argument; overrides should call base to keep
            // this.
            SingletonMonoBehavior<LoadingSceneService>.Instance.DestroyLoadingUI(0.5f);
        }

    }
}
