// Stand-in for UnityEngine (Unity engine): StandIn, the stand-in's control surface for the start program and tests.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// What the Unity player does around the game: registers scene and prefab builders, loads scenes,
    /// runs frames (1/60 s of game time each), delivers application messages and input, and resets
    /// all engine state between tests.
    /// </summary>
    public static class StandIn
    {
        static string resourcesFolder;
        static string persistentDataPath;
        static string streamingAssetsPath;

        /// <summary>Where Resources.Load looks for files (default: Resources next to the program).</summary>
        public static string ResourcesFolder
        {
            get { return resourcesFolder ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { resourcesFolder = value; Resources.ClearCache(); }
        }

        /// <summary>Application.persistentDataPath (default: a folder under the temp directory); PlayerPrefs live here.</summary>
        public static string PersistentDataPath
        {
            get { return persistentDataPath ?? Path.Combine(Path.GetTempPath(), "bubble-standin", "persistent"); }
            set { persistentDataPath = value; PlayerPrefs.ResetCache(); }
        }

        /// <summary>Application.streamingAssetsPath (default: StreamingAssets next to the program).</summary>
        public static string StreamingAssetsPath
        {
            get { return streamingAssetsPath ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
            set { streamingAssetsPath = value; }
        }

        /// <summary>The builder runs on every load of the scene; Awake/OnEnable follow once it has returned.</summary>
        public static void RegisterScene(string name, Action build)
        {
            Engine.scenes[name] = build;
        }

        /// <summary>Called once, on the first Resources.Load of the path; what it creates are assets (no messages, not found by Find).</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            Engine.RegisterPrefab(path, build);
            Resources.ClearCache();
        }

        /// <summary>Application.LoadLevel: destroys the live roots not kept by DontDestroyOnLoad, then builds the scene now.</summary>
        public static void LoadScene(string name)
        {
            Engine.LoadScene(name, false);
        }

        public static void Step()
        {
            Engine.Step();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Engine.Step();
        }

        /// <summary>Runs as many frames as cover that much time at 60 frames a second.</summary>
        public static void RunSeconds(float seconds)
        {
            RunFrames((int)Math.Ceiling(seconds * 60.0 - 1e-4));
        }

        public static float Now { get { return Time.time; } }

        public static int Frame { get { return Time.frameCount; } }

        public static bool QuitRequested { get { return Application.quitRequested; } }

        public static GameObject Find(string name)
        {
            return GameObject.Find(name);
        }

        public static void SendApplicationQuit()
        {
            Engine.SendToAll("OnApplicationQuit", null, 0);
        }

        public static void SendApplicationPause(bool paused)
        {
            Engine.SendToAll("OnApplicationPause", paused, 1);
        }

        public static void SendApplicationFocus(bool focused)
        {
            Engine.SendToAll("OnApplicationFocus", focused, 1);
        }

        /// <summary>Presses a key for one frame (e.g. KeyCode.Escape, Android's back button).</summary>
        public static void PressKey(KeyCode key)
        {
            Input.Tap(key);
        }

        /// <summary>Holds or releases a key until changed again.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
        }

        /// <summary>The primary pointer (mouse button 0 / one touch) at a screen position in pixels.</summary>
        public static void SetPointer(bool down, Vector2 screenPosition)
        {
            Input.SetMouse(0, down, screenPosition);
        }

        public static void Seed(int seed)
        {
            Random.InitState(seed);
        }

        /// <summary>Wipes all engine state so that a test can start a fresh game in the same process. Folder settings stay.</summary>
        public static void Reset()
        {
            if (Engine.inFrame) throw new InvalidOperationException("StandIn.Reset called inside a frame.");
            Engine.Reset();
            Resources.ClearCache();
            PlayerPrefs.ResetCache();
            Input.Reset();
            Screen.Reset();
            Random.InitState(0);
            Application.quitRequested = false;
            Application.targetFrameRate = -1;
            ResetHook?.Invoke();
        }

        /// <summary>Once a frame, after Update and before coroutines resume, with Time.deltaTime.</summary>
        internal static event Action<float> FrameHook;

        /// <summary>After each FixedUpdate step, with Time.fixedDeltaTime.</summary>
        internal static event Action<float> FixedHook;

        /// <summary>At the end of Reset, for other stand-ins to clear their own state.</summary>
        internal static event Action ResetHook;

        /// <summary>Live components on objects active in the hierarchy, in creation order.</summary>
        internal static IEnumerable<Component> LiveComponents()
        {
            return Engine.LiveComponents();
        }

        internal static void RaiseFrame(float dt)
        {
            Raise(FrameHook, dt);
        }

        internal static void RaiseFixed(float dt)
        {
            Raise(FixedHook, dt);
        }

        static void Raise(Action<float> hook, float dt)
        {
            if (hook == null) return;
            foreach (Action<float> h in hook.GetInvocationList())
            {
                try
                {
                    h(dt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
