/*
 * Base for per-scene-type loaders that SceneManagerService drives in three stages: unload, preload
 * and load. Each stage is a coroutine that ends by calling its OnFinish method, which sets the
 * completion flag the manager polls. Reset clears all three flags before a new scene goes through.
 * SetupGameService is a shared helper that sets up a scene's services in priority groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolneDex
{
    public abstract class SceneLoader : MonoBehaviour
    {
        public abstract SceneInfo.Type type { get; }

        /// <summary>
        /// SceneManagerService calls this before preload; without it, flags left true from an
        /// earlier scene would end the manager's waits at once.
        /// </summary>
        public virtual void Reset()
        {
            OnUnLoadSceneIsComplete = false;
            OnPreLoadSceneIsComplete = false;
            OnLoadSceneIsComplete = false;
        }

        public bool OnUnLoadSceneIsComplete { get; protected set; }
        public bool OnPreLoadSceneIsComplete { get;protected set; }
        public bool OnLoadSceneIsComplete { get; protected set; }

        public virtual void OnFinishUnLoadScene(BaseScene scene)
        {
            OnUnLoadSceneIsComplete = true;
        }
        public virtual IEnumerator OnUnLoadScene(BaseScene scene)
        {
            yield break;
        }


        public virtual void OnFinishPreLoadScene(BaseScene scene, SceneSettings settings = null)
        {
            OnPreLoadSceneIsComplete = true;
        }

        /// <summary>
        /// The default preload and load finish immediately. A subclass that overrides them must
        /// call the OnFinish method itself, or the flag never turns true.
        /// </summary>
        public virtual IEnumerator OnPreLoadScene(BaseScene scene, SceneSettings settings = null)
        {

            OnFinishPreLoadScene(scene, settings);

            yield break;
        }

        public virtual void OnFinishLoadScene(BaseScene scene)
        {
            OnLoadSceneIsComplete = true;
        }
        public virtual IEnumerator OnLoadScene(BaseScene scene)
        {
            OnFinishLoadScene(scene);
            yield break;
        }

        /// <summary>
        /// Like the service manager's version but with one pass. Services are initialised with the
        /// scene's event dispatcher, then SetupAsync runs group by group in ascending InitPriority,
        /// each group fully complete before the next starts. The coroutines run on the scene
        /// object, so Unity stops them if that object is destroyed.
        /// </summary>
        public IEnumerator SetupGameService(BaseScene scene, List<BaseGameService> services)
        {
            services.Sort((left, right) => left.InitPriority - right.InitPriority);
            for (var index = 0; index < services.Count; index++)
            {
                var s = services[index];
                s.Init(scene.SceneEventDispatcher);
            }

            var waitList = new LinkedList<BaseGameService>();
            var lastP = 0;
            if (services.Count > 0)
            {
                lastP = services[0].InitPriority;
            }
            // The loop runs one past the end so the final group is also waited on before it
            // breaks.
            for (var index = 0; index <= services.Count; index++)
            {

                BaseGameService s = null;
                int p = 0;
                if (index < services.Count)
                {
                    s = services[index];
                    p = s.InitPriority;
                }

                if (s == null || p != lastP)
                {
                    while (waitList.Count > 0)
                    {
                        var nextNode = waitList.First;
                        while (nextNode != null)
                        {
                            var node = nextNode;
                            nextNode = node.Next;
                            var ss = node.Value;
                            if (ss.SetupIsComplete)
                            {
                                waitList.Remove(node);
                            }
                        }

                        if (waitList.Count > 0)
                        {
                            yield return null;
                        }

                    }

                    if (s == null)
                        break;
                    else
                        lastP = p;

                }

                waitList.AddLast(s);
                scene.StartCoroutine(s.SetupAsync());
            }

        }
    }
}
