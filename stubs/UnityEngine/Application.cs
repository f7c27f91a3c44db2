// Stand-in for UnityEngine (Unity engine): Application (Android player; scene loads run the host's scene builders).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every Debug message, as in Unity; tests may listen here.</summary>
        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool isPlaying { get { return true; } }

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(StandIn.PersistentDataPath);
                return StandIn.PersistentDataPath;
            }
        }

        public static string streamingAssetsPath { get { return StandIn.StreamingAssetsPath; } }

        /// <summary>The last scene loaded without Additive (additive loads keep the active scene, as in Unity 5).</summary>
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }

        internal static bool quitRequested;

        public static void LoadLevel(string name)
        {
            Engine.LoadScene(name, false);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return Engine.LoadSceneAsync(levelName, false);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return Engine.LoadSceneAsync(levelName, true);
        }

        /// <summary>Sends OnApplicationQuit; the host sees <see cref="StandIn.QuitRequested"/> and stops.</summary>
        public static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            Engine.SendToAll("OnApplicationQuit", null, 0);
        }
    }
}
