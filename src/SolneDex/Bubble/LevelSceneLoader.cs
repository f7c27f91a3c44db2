/*
 * Scene loader for the level scene type. Each stage starts the scene's own async step as a
 * coroutine, polls its completion flag every frame, then calls the matching OnFinish method.
 * Preload first sets up every BaseGameService under LevelScene.Instance, in priority order, before
 * the scene's own pre-setup starts.
 */
using System.Collections;
using UnityEngine;
using SolneDex.Core;

namespace SolneDex.Bubble
{
    public class LevelSceneLoader : SceneLoader
    {


        public override IEnumerator OnUnLoadScene(BaseScene scene)
        {
            StartCoroutine(scene.UnLoadSceneAsync());
            while (!scene.UnloadSceneIsComplete)
            {
                yield return null;
            }
            OnFinishUnLoadScene(scene);

        }

        public override IEnumerator OnLoadScene(BaseScene scene)
        {
            StartCoroutine(scene.SetupSceneAsync());
            while (!scene.SetupSceneIsComplete)
            {
                yield return null;
            }
            OnFinishLoadScene(scene);
        }

        public override IEnumerator OnPreLoadScene(BaseScene scene, SceneSettings settings = null)
        {

            var services = LevelScene.Instance.GetComponentsInChildren<BaseGameService>();
            var servicesList = new System.Collections.Generic.List<BaseGameService>();
            servicesList.AddRange(services);
            // Yielding the started coroutine waits until every service group has finished setup
            // before the scene's pre-setup begins.
            yield return StartCoroutine(SetupGameService(scene, servicesList));

            StartCoroutine(scene.PreSetupSceneAsync(settings));
            while (!scene.PreSetupSceneIsComplete)
            {
                yield return null;
            }
            OnFinishPreLoadScene(scene, settings);

        }

        public override SceneInfo.Type type
        {
            get {
                return SceneInfo.Type.Level;
            }
        }
    }
}
