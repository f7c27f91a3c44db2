/*
 * Switches between scenes using the SceneLoader components on the loader holder, one per scene
 * type. LoadScene optionally fades in the loading screen, unloads and destroys the current scene
 * through its loader, and loads the new scene additively. The scene-loaded event then drives that
 * type's loader through preload and load. m_loadingSceneType marks a switch in progress from the
 * start of unloading until preload ends, and m_loadingSceneSettings carries the settings across to
 * preload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex
{
    public class SceneManagerService : SystemService
    {
        [SerializeField]
        private GameObject loaderHolder;


        private Dictionary<SceneInfo.Type, SceneLoader> SceneLoader { get; set; }

        public BaseScene m_currentScene { get; private set; }
        public SceneInfo.Type m_loadingSceneType { get; private set; }
        public SceneSettings m_loadingSceneSettings { get; private set; }

       
        public override IEnumerator PreSetupAsync()
        {
            m_currentScene = null;
            m_loadingSceneType = SceneInfo.Type.None;
            SceneLoader = new Dictionary<SceneInfo.Type, SceneLoader>();
            //自身挂载的loader
            var loaders = loaderHolder.GetComponents<SceneLoader>();
            foreach (var l in loaders)
            {
                // Dictionary.Add throws on a second loader reporting the same type, so the holder
                // may carry only one loader per type.
                SceneLoader.Add(l.type, l);
            }

            OnEvent<OnSceneLoadedEvent>().Subscribe(OnSceneLoaded);
            OnFinishPreSetup();
            yield break;
        }



        public bool IsInSceneTransition
        {
            get { return m_loadingSceneType != SceneInfo.Type.None; }
        }

        public void LoadScene(SceneInfo.Type sceneType, SceneSettings settings = null, float fadeInDuration = 0.25f)
        {
            if (fadeInDuration != 0)
                SingletonMonoBehavior<LoadingSceneService>.Instance.ShowLoading(fadeInDuration);
            // The fade starts at once, but the transition check happens only after the fade wait
            // inside the coroutine.
            StartCoroutine(LoadSceneAsync(sceneType, settings, fadeInDuration));
        }

        private IEnumerator LoadSceneAsync(SceneInfo.Type sceneType, SceneSettings settings = null, float fadeInDuration = 0.25f)
        {
            yield return null;

            if (fadeInDuration != 0)
                yield return new WaitForSeconds(fadeInDuration);

            //正在切换中
            if (IsInSceneTransition)
            {
                Debug.LogError("bug");
                yield break;
            }

            //检查场景合法性
            if (sceneType == SceneInfo.Type.None)
            {
                Debug.LogError("bug");
                yield break;
            }

            m_loadingSceneType = sceneType;
            m_loadingSceneSettings = settings;

            //卸载之前的场景
            SceneLoader curLoader = null;
            if (m_currentScene != null)
            {

                // Indexing throws KeyNotFoundException when no loader is registered for the
                // current scene's type.
                curLoader = this.SceneLoader[m_currentScene.SceneType];
                StartCoroutine(curLoader.OnUnLoadScene(m_currentScene));
                while (!curLoader.OnUnLoadSceneIsComplete)
                {
                    yield return null;
                }

                // The old scene object is destroyed only after its loader reports unload complete.
                DestroyScene(m_currentScene);
                m_currentScene = null;
            }

            //加载kScene
            string newSceneName = SceneInfo.SceneTypeToName(m_loadingSceneType);
            Debug.Log("LoadLevelAdditive " + newSceneName);
            // Additive loading leaves already-open scenes in place. The new scene's preload starts
            // when its OnSceneLoadedEvent arrives, not when this call returns.
            yield return Application.LoadLevelAdditiveAsync(newSceneName);

        }

        private IEnumerator OnSceneLoaded(BaseScene scene)
        {
            yield return null;

            // A scene that arrives with no pending type adopts its own type, so it still goes
            // through preload and load.
            if (m_loadingSceneType == SceneInfo.Type.None)
            {
                m_loadingSceneType = scene.SceneType;
            }

            // A scene of a different type from the one requested is rejected and not made current.
            if (scene.SceneType != m_loadingSceneType)
            {
                Debug.LogError("fatal error");
                yield break;
            }

            SceneSettings settings = m_loadingSceneSettings;
            m_currentScene = scene;
            SceneLoader curLoader = this.SceneLoader[m_loadingSceneType];
            curLoader.Reset();
            StartCoroutine(curLoader.OnPreLoadScene(m_currentScene, settings));
            while (!curLoader.OnPreLoadSceneIsComplete)
            {
                yield return null;
            }

            // Cleared right after preload, so IsInSceneTransition is already false while
            // OnLoadScene runs.
            m_loadingSceneType = SceneInfo.Type.None;
            m_loadingSceneSettings = null;

            StartCoroutine(curLoader.OnLoadScene(m_currentScene));
            while (!curLoader.OnLoadSceneIsComplete)
            {
                yield return null;
            }


        }

        private void OnSceneLoaded(OnSceneLoadedEvent e)
        {
            StartCoroutine(OnSceneLoaded(e.scene));
        }

        public void DestroyScene(BaseScene scene)
        {
            string sceneName = SceneInfo.SceneTypeToName(scene.SceneType);
            Debug.Log("UnloadScene scene " + sceneName);
            UnityEngine.Object.DestroyImmediate(scene.gameObject);
            // Runs after the immediate destroy, so assets referenced only by that scene can be
            // freed.
            Resources.UnloadUnusedAssets();
        }
    }
}
