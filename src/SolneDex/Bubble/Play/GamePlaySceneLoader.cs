/*
 * Loads the gameplay scene. Preload merges the entry settings into PlaySceneSettings and loads the
 * level definition for the chosen index, unless the one already held matches. It then adds a game
 * mode component chosen by the level's mode, sets up level physics, the bubble collector and the
 * scene's services, and publishes OnGameLoadedEvent. Only after that does the scene's own
 * pre-setup run. Unload and load wait on the scene's completion flags like the other loaders.
 */
using UnityEngine;
using System.Collections;
using SolneDex.Core;

namespace SolneDex.Bubble.Play
{
    public class GamePlaySceneLoader : SceneLoader
    {


        /// <summary>
        /// Cached from GamePlayScene.Instance at the start of each preload.
        /// </summary>
        GamePlayScene bubbleGame;

        [System.NonSerialized]
        public bool gameIsLoaded = false;

        [System.NonSerialized]
        public bool gameIsLoading = false;

        public override IEnumerator OnUnLoadScene(BaseScene scene)
        {

            StartCoroutine(scene.UnLoadSceneAsync());
            while (!scene.UnloadSceneIsComplete)
            {
                yield return null;
            }
            OnFinishUnLoadScene(scene);

        }

        public override IEnumerator OnPreLoadScene(BaseScene scene, SceneSettings settings = null)
        {
            bubbleGame = GamePlayScene.Instance;
            var psSettings = PlaySceneSettings.Instance;
            // The settings are cast with as, so settings of any other type reach
            // UpdateFromSceneSettings as null.
            psSettings.UpdateFromSceneSettings(settings as PlaySceneEntrySettings);

            // A level index of 0 is replaced by the scene's defaultLevelIndexForTest before
            // loading.
            if (psSettings.levelIndex == 0)
                psSettings.levelIndex = bubbleGame.defaultLevelIndexForTest;
            loadLevelData();

            // Without a level definition the coroutine ends here, so OnFinishPreLoadScene is not
            // called and OnPreLoadSceneIsComplete stays false.
            if (psSettings.levelDefinition == null)
                yield break;

            bubbleGame.startLoadGame();

            var objectsRoot = bubbleGame.objectRoot;

            // The game mode gets OnEarlySetup before it is stored on the scene and before any
            // service is set up.
            var gameMode = setupGameMode(objectsRoot);
            gameMode.OnEarlySetup(bubbleGame);
            bubbleGame.gameMode = gameMode;
            
            bubbleGame.levelTransform.SetupLevelPhysicsBody();

            // Requires an object tagged collectors in the loaded scenes to carry a
            // BubbleCollectorManagerBase.
            bubbleGame.bubbleCollector = GameObject.FindGameObjectWithTag("collectors").GetComponent<BubbleCollectorManagerBase>();

            var services = bubbleGame.GetComponentsInChildren<BaseGameService>();
            var servicesList = new System.Collections.Generic.List<BaseGameService>();
            servicesList.AddRange(services);
            
            // Services under the gameplay scene are set up by priority group; endLoadGame and
            // OnGameLoadedEvent come only after all of them finish.
            yield return StartCoroutine(SetupGameService(scene, servicesList));
            bubbleGame.endLoadGame();
            bubbleGame.Publish(new OnGameLoadedEvent());

            StartCoroutine(scene.PreSetupSceneAsync(settings));
            while (!scene.PreSetupSceneIsComplete)
            {
                yield return null;
            }
            OnFinishPreLoadScene(scene, settings);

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

        /// <summary>
        /// Adds a new component to the given root for WHEEL, SAVE and HIT; any other mode falls
        /// back to ClassicGameMode.
        /// </summary>
        private GameMode setupGameMode(GameObject bubbleRoot)
        {
            GameMode gameMode = null;
            switch (PlaySceneSettings.Instance.levelDefinition.gameMode)
            {
                case LevelDefinition.GameMode.WHEEL:
                    gameMode = bubbleRoot.AddComponent<WheelGameMode>();
                    break;
                case LevelDefinition.GameMode.SAVE:
                    gameMode = bubbleRoot.AddComponent<SaveAnimalGameMode>();
                    break;
                case LevelDefinition.GameMode.HIT:
                    gameMode = bubbleRoot.AddComponent<HitGameMode>();
                    break;
                default:
                    gameMode = bubbleRoot.AddComponent<ClassicGameMode>();
                    break;
            }
            return gameMode;
        }

        /// <summary>
        /// Keeps the held definition if its levelIndex matches the requested one. Otherwise it
        /// clears it, loads the requested index with a fresh LevelLoaderBin and sets episodeIndex
        /// to 0 on the result.
        /// </summary>
        private void loadLevelData()
        {
            if (PlaySceneSettings.Instance.levelDefinition != null)
            {
                if (PlaySceneSettings.Instance.levelDefinition.levelIndex ==
                   PlaySceneSettings.Instance.levelIndex)
                    // already loaded
                    return;
                // else load new level
                PlaySceneSettings.Instance.levelDefinition = null;
            }
            var loader = new LevelLoaderBin();
            loader.loadLevel(PlaySceneSettings.Instance.levelIndex);
            PlaySceneSettings.Instance.levelDefinition = loader.levelDefinition;
            PlaySceneSettings.Instance.levelDefinition.episodeIndex = 0;
        }

        public override SceneInfo.Type type
        {
            get
            {
                return SceneInfo.Type.GamePlay;
            }
        }
    }
}
