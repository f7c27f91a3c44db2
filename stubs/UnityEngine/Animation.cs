// Stand-in for UnityEngine (Unity engine): legacy Animation and Mecanim Animator, timed by the frame loop (nothing is posed).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    /// <summary>A clip; headless it is only a name and a length (settable so the host can give its duration).</summary>
    public class AnimationClip : Object
    {
        public AnimationClip()
        {
        }

        public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default)
        {
            this.name = name;
            this.length = length;
            this.wrapMode = wrapMode;
        }

        public float length { get; set; }
        public WrapMode wrapMode { get; set; }

        /// <summary>Poses the object at a time of the clip; nothing is posed headless.</summary>
        public void SampleAnimation(GameObject go, float time)
        {
        }
    }

    public sealed class AnimationState
    {
        internal bool playing;

        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal void Stop()
        {
            playing = false;
            time = 0f;
        }

        // Once: stops (and rewinds) at the end in the direction of play; Loop/PingPong wrap; ClampForever holds the end.
        internal void Advance(float dt, WrapMode fallback)
        {
            time += dt * speed;
            WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : fallback;
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
            {
                if (length > 0f) time = Mathf.Repeat(time, length);
            }
            else if (mode == WrapMode.ClampForever)
            {
                time = Mathf.Clamp(time, 0f, length);
            }
            else if ((speed >= 0f && time >= length) || (speed < 0f && time <= 0f))
            {
                Stop();
            }
        }
    }

    /// <summary>Legacy animation: a state plays for its clip's length, then stops (Once) or wraps (Loop).</summary>
    public class Animation : Behaviour, IEnumerable
    {
        AnimationClip defaultClip;
        readonly List<AnimationState> states = new List<AnimationState>();
        int lastSeen = int.MinValue;

        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        /// <summary>The default clip, played by Play().</summary>
        public AnimationClip clip
        {
            get { return defaultClip; }
            set
            {
                defaultClip = value;
                if (value != null && StateOf(value) == null) AddClip(value, value.name);
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode });
        }

        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        AnimationState StateOf(AnimationClip c)
        {
            return states.Find(s => s.clip == c);
        }

        public int GetClipCount()
        {
            return states.Count;
        }

        public bool isPlaying
        {
            get { return states.Exists(s => s.playing); }
        }

        public bool IsPlaying(string name)
        {
            Resume();
            AnimationState s = this[name];
            return s != null && s.playing;
        }

        public bool Play()
        {
            return defaultClip != null && Play(StateOf(defaultClip));
        }

        public bool Play(string animation)
        {
            return Play(this[animation]);
        }

        // Plays from the state's current time (a state that finished or was stopped is rewound) and stops the others.
        bool Play(AnimationState state)
        {
            if (state == null || !isActiveAndEnabled) return false;
            Resume();
            foreach (AnimationState s in states)
            {
                if (s != state && s.playing) s.Stop();
            }
            state.playing = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in states) s.Stop();
        }

        public void Stop(string name)
        {
            this[name]?.Stop();
        }

        public IEnumerator GetEnumerator()
        {
            return states.ToArray().GetEnumerator();
        }

        // Unity stops all states on disable and plays the default clip on enable. Headless this is caught up when the
        // component is next used active after a gap of at least one frame.
        void Resume()
        {
            if (lastSeen >= Time.frameCount - 1 || !isActiveAndEnabled) return;
            bool seenBefore = lastSeen != int.MinValue;
            lastSeen = Time.frameCount;
            if (seenBefore) Stop();
            if (playAutomatically && defaultClip != null && !isPlaying) Play();
        }

        internal void Tick(float dt)
        {
            if (!isActiveAndEnabled) return;
            Resume();
            lastSeen = Time.frameCount;
            foreach (AnimationState s in states)
            {
                if (s.playing) s.Advance(dt, wrapMode);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == fullPathHash || h == shortNameHash;
        }
    }

    /// <summary>
    /// Mecanim animator, headless: one layer ("Base") of timed states switched by parameter-driven transitions (instant).
    /// The host describes the controller with DefineState/DefineTransition, as the controller asset would.
    /// </summary>
    public class Animator : Behaviour
    {
        sealed class StateDef
        {
            public int fullPathHash;
            public int shortNameHash;
            public float length;
            public bool loop;
        }

        sealed class TransitionDef
        {
            public StateDef from;
            public StateDef to;
            public int parameter;
            public bool hasParameter;
            public bool value;
        }

        readonly List<StateDef> states = new List<StateDef>();
        readonly List<TransitionDef> transitions = new List<TransitionDef>();
        StateDef current;
        float time;
        Dictionary<int, float> parameters = new Dictionary<int, float>();
        List<int> triggers = new List<int>();
        int lastActive = int.MinValue;
        int lastSeen = int.MinValue;

        public float speed { get; set; } = 1f;

        /// <summary>CRC-32 of the name, as Unity hashes state and parameter names.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        /// <summary>Stand-in setup: a state lasting length seconds ("Name" is on the Base layer); the first is the default.</summary>
        public void DefineState(string name, float length, bool loop = false)
        {
            string full = name.Contains(".") ? name : "Base." + name;
            states.Add(new StateDef
            {
                fullPathHash = StringToHash(full),
                shortNameHash = StringToHash(full.Substring(full.LastIndexOf('.') + 1)),
                length = length,
                loop = loop
            });
            if (states.Count == 1) current = states[0];
        }

        /// <summary>
        /// Stand-in setup: a transition from a state (null or "Any": any other state) to a state, taken when the bool or
        /// trigger parameter equals value (a trigger is used up), or, with no parameter, once the state has played its
        /// length. Transitions are tried in the order defined, one per frame.
        /// </summary>
        public void DefineTransition(string from, string to, string parameter = null, bool value = true)
        {
            bool any = from == null || from == "Any";
            TransitionDef t = new TransitionDef
            {
                from = any ? null : Find(StringToHash(from)),
                to = Find(StringToHash(to)),
                hasParameter = parameter != null,
                parameter = parameter == null ? 0 : StringToHash(parameter),
                value = value
            };
            if (t.to == null || (!any && t.from == null))
            {
                throw new System.ArgumentException("Animator.DefineTransition: unknown state " + (t.to == null ? to : from));
            }
            transitions.Add(t);
        }

        StateDef Find(int hash)
        {
            return states.Find(s => s.fullPathHash == hash || s.shortNameHash == hash);
        }

        // Unity resets the state machine and parameters when the object is activated or the animator enabled again.
        // Headless this is caught up when it is next used or ticked after a gap of at least one frame.
        void Resume()
        {
            if (gameObject == null || gameObject.isAsset || !gameObject.activeInHierarchy) return;
            int f = Time.frameCount;
            bool gap = lastActive != int.MinValue && lastActive < f - 1;
            lastActive = f;
            if (enabled)
            {
                gap |= lastSeen != int.MinValue && lastSeen < f - 1;
                lastSeen = f;
            }
            if (gap) Rebind();
        }

        /// <summary>Back to the default state with default parameters.</summary>
        public void Rebind()
        {
            current = states.Count > 0 ? states[0] : null;
            time = 0f;
            parameters.Clear();
            triggers.Clear();
        }

        float Get(int id)
        {
            Resume();
            return parameters.TryGetValue(id, out float v) ? v : 0f;
        }

        void Set(int id, float value)
        {
            Resume();
            parameters[id] = value;
        }

        public bool GetBool(int id) { return Get(id) != 0f; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public void SetBool(int id, bool value) { Set(id, value ? 1f : 0f); }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public float GetFloat(int id) { return Get(id); }
        public void SetFloat(int id, float value) { Set(id, value); }
        public int GetInteger(int id) { return (int)Get(id); }
        public void SetInteger(int id, int value) { Set(id, value); }

        public void SetTrigger(int id)
        {
            Resume();
            if (!triggers.Contains(id)) triggers.Add(id);
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

        public void ResetTrigger(int id)
        {
            Resume();
            triggers.Remove(id);
        }

        /// <summary>Transitions are instant headless.</summary>
        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Resume();
            if (current == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo
            {
                fullPathHash = current.fullPathHash,
                shortNameHash = current.shortNameHash,
                normalizedTime = current.length > 0f ? time / current.length : 1f,
                length = current.length,
                loop = current.loop
            };
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Resume();
            StateDef s = Find(stateNameHash);
            if (s == null)
            {
                Debug.LogWarning("Animator.Play: state could not be found");
                return;
            }
            current = s;
            time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * s.length;
        }

        internal void Tick(float dt)
        {
            Resume();
            if (!isActiveAndEnabled || current == null) return;
            time += dt * speed;
            foreach (TransitionDef t in transitions)
            {
                if (t.from == null ? t.to == current : t.from != current) continue;
                if (t.hasParameter)
                {
                    bool trigger = triggers.Contains(t.parameter);
                    if ((trigger || Get(t.parameter) != 0f) != t.value) continue;
                    if (trigger) triggers.Remove(t.parameter);
                }
                else if (time < current.length)
                {
                    continue;
                }
                current = t.to;
                time = 0f;
                break;
            }
        }
    }
}
