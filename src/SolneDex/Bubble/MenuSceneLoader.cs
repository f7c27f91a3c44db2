/*
 * Scene loader for the main menu scene type. It follows the same stage pattern as the other
 * loaders and logs each stage. Preload sets up the BaseGameService components under
 * MenuScene.Instance, grouped by priority, before the scene's pre-setup runs. Unload and load each
 * start the scene's async step and poll its flag every frame before reporting completion.
 */
using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble
{
    public class MenuSceneLoader : SceneLoader
    {


        public override IEnumerator OnUnLoadScene(BaseScene scene)
        {
            Debug.Log("onUnLoadScene");
            StartCoroutine(scene.UnLoadSceneAsync());
            while (!scene.UnloadSceneIsComplete)
            {
                yield return null;
            }
            OnFinishUnLoadScene(scene);

        }

        public override IEnumerator OnLoadScene(BaseScene scene)
        {
            Debug.Log("OnLoadScene menu scene");
            StartCoroutine(scene.SetupSceneAsync());
            while (!scene.SetupSceneIsComplete)
            {
                yield return null;
            }
            OnFinishLoadScene(scene);
        }

        public override IEnumerator OnPreLoadScene(BaseScene scene, SceneSettings settings = null)
        {
            Debug.Log("OnPreLoadScene menu scene");
            var services = MenuScene.Instance.GetComponentsInChildren<BaseGameService>();
            var servicesList = new System.Collections.Generic.List<BaseGameService>();
            servicesList.AddRange(services);
            // The scene's pre-setup starts only after SetupGameService has finished every priority
            // group.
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
            get
            {
                return SceneInfo.Type.MainMenu;
            }
        }
    }
}
