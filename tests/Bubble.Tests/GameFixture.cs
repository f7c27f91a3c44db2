using System;
using System.IO;
using BubbleHost;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bubble.Tests
{
    /// <summary>
    /// A fresh data folder for one game, and a level opened on it; the engine stand-in is static,
    /// so tests run one at a time.
    /// </summary>
    public static class TestData
    {
        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "bubble-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Starts a new game and opens the level the way the level map does, then waits for the
        /// intro to end.
        /// </summary>
        public static GamePlayScene OpenLevel(int level, Action beforeLevel = null)
        {
            Game.Start(NewFolder());
            beforeLevel?.Invoke();
            SceneManagerService.Instance.LoadScene(SceneInfo.Type.GamePlay, new PlaySceneEntrySettings { LevelIndex = level });
            StandIn.RunSeconds(5);
            return GamePlayScene.Instance;
        }
    }
}
