// Stand-in for UnityEngine (Unity engine): the player loop, object registry, activation and destruction.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Engine
    {
        /// <summary>Above zero while a prefab builder runs: new objects are assets, outside the live scene.</summary>
        internal static int assetDepth;
        /// <summary>Above zero while a scene builder or Instantiate runs: Awake/OnEnable wait until it ends.</summary>
        static int batchDepth;
        internal static bool inFrame;
        internal static string loadedLevelName = "";
        static double fixedAccumulator;

        static readonly List<GameObject> liveObjects = new List<GameObject>();
        static readonly List<Component> liveComponents = new List<Component>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < liveObjects.Count; i++)
            {
                if (!liveObjects[i].destroyed) yield return liveObjects[i];
            }
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            for (int i = 0; i < liveComponents.Count; i++)
            {
                Component c = liveComponents[i];
                if (!c.destroyed && c.go.activeInHierarchy) yield return c;
            }
        }

        internal static void RegisterObject(GameObject go)
        {
            if (go.isAsset) return;
            liveObjects.Add(go);
            if (go.transform != null) liveComponents.Add(go.transform);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.go.isAsset) return;
            liveComponents.Add(c);
            if (!(c is MonoBehaviour)) return;
            if (batchDepth > 0)
            {
                c.pendingAwake = true;
                pendingAwake.Add(c);
            }
            else if (c.go.activeInHierarchy)
            {
                Awaken(c);
            }
        }

        internal static void BeginBatch()
        {
            batchDepth++;
        }

        internal static void EndBatch()
        {
            if (--batchDepth > 0) return;
            Component[] list = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (Component c in list) c.pendingAwake = false;
            foreach (Component c in list)
            {
                if (!c.destroyed && c.go.activeInHierarchy) Awaken(c);
            }
        }

        static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Call(c, "Awake", null, 0);
            }
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if (((Behaviour)c).isEnabled && !c.enabledSent)
            {
                c.enabledSent = true;
                Messages.Call(c, "OnEnable", null, 0);
            }
        }

        static void Disable(Component c)
        {
            if (!c.enabledSent) return;
            c.enabledSent = false;
            Messages.Call(c, "OnDisable", null, 0);
        }

        /// <summary>The objects of a subtree that were active in the hierarchy before <paramref name="root"/> itself changed.</summary>
        static List<GameObject> ActiveBranch(GameObject root)
        {
            List<GameObject> result = new List<GameObject>();
            List<Transform> stack = new List<Transform> { root.transform };
            while (stack.Count > 0)
            {
                Transform t = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                result.Add(t.go);
                for (int i = t.children.Count - 1; i >= 0; i--)
                {
                    if (t.children[i].go.activeSelf) stack.Add(t.children[i]);
                }
            }
            return result;
        }

        internal static void ActivationChanged(GameObject root, bool nowActive)
        {
            if (root.isAsset) return;
            foreach (GameObject go in ActiveBranch(root))
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || c.destroyed || c.pendingAwake) continue;
                    if (nowActive)
                    {
                        if (go.activeInHierarchy) Awaken(c);
                    }
                    else
                    {
                        Disable(c);
                        Scheduler.StopAll(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour) || b.go == null || b.go.isAsset || b.pendingAwake || !b.awoken || b.destroyed) return;
            if (b.isEnabled && b.go.activeInHierarchy && !b.enabledSent)
            {
                b.enabledSent = true;
                Messages.Call(b, "OnEnable", null, 0);
            }
            else if (!b.isEnabled)
            {
                Disable(b);
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            double due = delay > 0f ? Time.timeD + delay : double.NegativeInfinity;
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, due));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.isAsset)
                {
                    foreach (GameObject g in ActiveBranch(go))
                    {
                        if (!g.activeInHierarchy) continue;
                        foreach (Component c in g.components.ToArray()) Disable(c);
                    }
                }
                List<GameObject> all = new List<GameObject>(go.transform.Preorder(true));
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb)
                        {
                            Scheduler.StopAll(mb);
                            if (c.awoken && !c.destroyed) Messages.Call(c, "OnDestroy", null, 0);
                        }
                    }
                }
                Transform p = go.transform.parentTransform;
                if (p != null)
                {
                    p.children.Remove(go.transform);
                    go.transform.parentTransform = null;
                }
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                }
            }
            else if (obj is Component comp)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                if (comp is MonoBehaviour mb)
                {
                    Disable(comp);
                    Scheduler.StopAll(mb);
                    if (comp.awoken) Messages.Call(comp, "OnDestroy", null, 0);
                }
                comp.go.components.Remove(comp);
                comp.destroyed = true;
            }
            else
            {
                if (obj is ScriptableObject) Messages.Call(obj, "OnDestroy", null, 0);
                obj.destroyed = true;
            }
        }

        static void FlushDestroys()
        {
            for (int i = 0; i < destroyQueue.Count; i++)
            {
                KeyValuePair<Object, double> e = destroyQueue[i];
                if (e.Value > Time.timeD + 1e-6) continue;
                destroyQueue.RemoveAt(i--);
                if (!e.Key.destroyed) DestroyNow(e.Key);
            }
        }

        static void Compact()
        {
            liveObjects.RemoveAll(g => g.destroyed);
            liveComponents.RemoveAll(c => c.destroyed);
        }

        internal static void Step()
        {
            if (inFrame) throw new InvalidOperationException("StandIn.Step called while a frame is running.");
            inFrame = true;
            try
            {
                Time.frameCount++;
                // Each frame lasts exactly FrameLength scaled by timeScale, so time advances by
                // the same step every frame, while Unity measures the real time between frames.
                float dt = Time.FrameLength * Time.timeScale;
                Time.deltaTime = dt;
                Time.unscaledDeltaTime = Time.FrameLength;
                Time.timeD += dt;
                Time.unscaledTimeD += Time.FrameLength;

                // A load that is allowed to activate finishes whole at the start of the next Step,
                // and one held back waits at progress 0.9 as in Unity, though Unity spreads the
                // loading itself over several frames.
                RunPendingLoads();

                foreach (Component c in liveComponents.ToArray())
                {
                    if (c is MonoBehaviour mb && !c.started && c.awoken && !c.destroyed && mb.isActiveAndEnabled)
                    {
                        c.started = true;
                        if (Messages.Call(c, "Start", null, 0) is IEnumerator routine) mb.StartCoroutine(routine);
                    }
                }

                fixedAccumulator += dt;
                // No cap limits the fixed steps run in one frame, while Unity limits them through
                // Time.maximumDeltaTime.
                while (fixedAccumulator >= Time.fixedDelta - 1e-7)
                {
                    fixedAccumulator -= Time.fixedDelta;
                    Time.deltaTime = Time.fixedDelta;
                    SendToStarted("FixedUpdate");
                    StandIn.RaiseFixed(Time.fixedDelta);
                    Time.deltaTime = dt;
                }

                SendToStarted("Update");
                StandIn.RaiseFrame(dt);
                Scheduler.Run();
                SendToStarted("LateUpdate");
                FlushDestroys();
                Compact();
            }
            finally
            {
                inFrame = false;
            }
            Input.EndFrame();
        }

        static void SendToStarted(string message)
        {
            // Components get the message in the order they were registered, while Unity keeps no
            // such order unless a script execution order is set.
            foreach (Component c in liveComponents.ToArray())
            {
                if (c.started && !c.destroyed && c is MonoBehaviour mb && mb.isActiveAndEnabled) Messages.Call(c, message, null, 0);
            }
        }

        internal static void SendToAll(string message, object arg, int paramCount)
        {
            foreach (Component c in liveComponents.ToArray())
            {
                if (c is MonoBehaviour && c.awoken && !c.destroyed && c.go.activeInHierarchy) Messages.Call(c, message, arg, paramCount);
            }
        }

        static void RunPendingLoads()
        {
            foreach (AsyncOperation op in pendingLoads.ToArray())
            {
                if (!op.allowSceneActivation)
                {
                    op.progress = 0.9f;
                    continue;
                }
                pendingLoads.Remove(op);
                op.Complete();
            }
        }

        internal static AsyncOperation LoadSceneAsync(string name, bool additive)
        {
            if (!SceneKnown(name)) return null;
            AsyncOperation op = new AsyncOperation(() => LoadScene(name, additive));
            pendingLoads.Add(op);
            return op;
        }

        static bool SceneKnown(string name)
        {
            if (name != null && scenes.ContainsKey(name)) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered with StandIn.RegisterScene.");
            return false;
        }

        /// <summary>
        /// Destroys the old scene and runs the scene builder within this call, while Unity's
        /// SceneManager.LoadScene finishes a load in the following frame.
        /// </summary>
        internal static void LoadScene(string name, bool additive)
        {
            if (!SceneKnown(name)) return;
            if (!additive)
            {
                foreach (GameObject go in new List<GameObject>(LiveObjects()))
                {
                    if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
                }
                loadedLevelName = name;
            }
            else if (loadedLevelName.Length == 0)
            {
                loadedLevelName = name;
            }
            BeginBatch();
            try
            {
                scenes[name]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                EndBatch();
            }
        }

        internal static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabBuilders[path] = build;
            prefabs.Remove(path);
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject cached) && cached != null) return cached;
            if (!prefabBuilders.TryGetValue(path, out Func<GameObject> build)) return null;
            assetDepth++;
            GameObject go;
            try
            {
                go = build();
            }
            finally
            {
                assetDepth--;
            }
            prefabs[path] = go;
            return go;
        }

        internal static void Reset()
        {
            Scheduler.Clear();
            foreach (GameObject go in liveObjects) go.destroyed = true;
            foreach (Component c in liveComponents) c.destroyed = true;
            foreach (GameObject go in prefabs.Values)
            {
                if (go != null)
                {
                    foreach (GameObject g in go.transform.Preorder(true)) g.destroyed = true;
                }
            }
            liveObjects.Clear();
            liveComponents.Clear();
            pendingAwake.Clear();
            destroyQueue.Clear();
            pendingLoads.Clear();
            scenes.Clear();
            prefabBuilders.Clear();
            prefabs.Clear();
            assetDepth = 0;
            batchDepth = 0;
            loadedLevelName = "";
            fixedAccumulator = 0;
            Time.Reset();
        }
    }
}
