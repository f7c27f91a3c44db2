/*
 * Starts a run in a fixed order: Start restores process statics and resets StandIn, points StandIn
 * at the given data folder and at Resources and StreamingAssets under the app's base directory,
 * and registers the scene and prefab builders. It then loads MainMenuScene, runs it for
 * StartSeconds and sends focus; Stop sends application quit.
 */
using System;
using System.IO;
using UnityEngine;

namespace BubbleHost
{
    /// <summary>
    /// Starts and stops a game on the engine stand-in: the start program and the tests share it.
    /// </summary>
    public static class Game
    {
        public const float StartSeconds = 5f;

        public static void Start(string persistentDataPath)
        {
            ProcessStatics.Restore();
            StandIn.Reset();
            Directory.CreateDirectory(persistentDataPath);
            StandIn.PersistentDataPath = persistentDataPath;
            StandIn.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
            StandIn.StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            KernelSceneBuilder.Register();
            MainMenuSceneBuilder.Register();
            Prefabs.Register();
            GamePlaySceneBuilder.Register();
            ExtraDialogPrefabs.Register();
            LevelSceneBuilder.Register();
            DialogPrefabs.Register();
            ResultDialogPrefabs.Register();
            // The builders are registered before this first load, so the scene names it looks up
            // are already known.
            StandIn.LoadScene("MainMenuScene");
            StandIn.RunSeconds(StartSeconds);
            StandIn.SendApplicationFocus(true);
        }

        public static void Stop()
        {
            StandIn.SendApplicationQuit();
        }
    }
}
