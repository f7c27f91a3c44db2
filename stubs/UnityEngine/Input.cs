// Stand-in for UnityEngine (Unity engine): Input, fed by the host through StandIn (nothing pressed by default).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly bool[] mouseHeld = new bool[3];

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount { get { return mouseHeld[0] ? 1 : 0; } }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return downFrame.TryGetValue(key, out int f) && f == Time.frameCount; }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && mouseHeld[button]; }

        /// <summary>The frame that the next input event belongs to: the running frame, or the next one between frames.</summary>
        static int EventFrame { get { return Engine.inFrame ? Time.frameCount : Time.frameCount + 1; } }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key)) downFrame[key] = EventFrame;
            else if (!down) held.Remove(key);
        }

        static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();

        /// <summary>Presses the key for one frame: down in the next frame, released after it.</summary>
        internal static void Tap(KeyCode key)
        {
            SetKey(key, true);
            tapped.Add(key);
        }

        /// <summary>Called by the frame loop after each frame.</summary>
        internal static void EndFrame()
        {
            if (tapped.Count == 0) return;
            foreach (KeyCode k in new List<KeyCode>(tapped))
            {
                if (downFrame[k] > Time.frameCount) continue;
                tapped.Remove(k);
                SetKey(k, false);
            }
        }

        internal static void SetMouse(int button, bool down, Vector2 position)
        {
            mousePosition = position;
            mouseHeld[button] = down;
        }

        internal static void Reset()
        {
            downFrame.Clear();
            tapped.Clear();
            held.Clear();
            Array.Clear(mouseHeld);
            mousePosition = Vector3.zero;
        }
    }
}
