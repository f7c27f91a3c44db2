/*
 * Sets up the application-wide services attached to the service holder. The manager first runs its
 * own Init and pre-setup, then gathers the holder's enabled SystemService components. These run in
 * two passes, pre-setup then setup. Each pass starts services group by group in ascending
 * InitPriority and waits for the whole group to finish before the next starts. Each service that
 * completes setup is announced with OnSystemServiceLoadedEvent, and when all are done the listed
 * singletons are read.
 */
using System.Runtime;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using SolneDex.Bubble;

namespace SolneDex
{
    public class GameServiceManager : SystemService
    {

        /// <summary>
        /// 各种service 挂载的节点
        /// </summary>
        [SerializeField]
        private GameObject serviceHolder;

        public GameApplication GameApplication { get; private set; }

        /// <summary>
        /// Every service gets Init with this manager's dispatcher before any pre-setup starts.
        /// Example with priorities MinValue, 0, 0, 1: the first service's PreSetupAsync starts
        /// alone. At index 1 the priority changes, so the loop polls each frame until that service
        /// reports PreSetupIsComplete; then both 0s start together, then the 1. The extra iteration
        /// at index Count, with s null, drains the final group and breaks.
        /// </summary>
        public IEnumerator SetupGameService(List<SystemService> services)
        {
            
            // Lowest priority first; GameDataService uses int.MinValue to come first.
            services.Sort((left,right)=>left.InitPriority.CompareTo(right.InitPriority));
            foreach (var s in services)
            {
                s.Init(EventDispatcher);
            }

            var waitList = new LinkedList<SystemService>();
            var lastP = 0;
            if (services.Count > 0)
            {
                lastP = services[0].InitPriority;
            }
            for (var index = 0; index <= services.Count; index++)
            {

                SystemService s = null;
                var p = 0;
                if (index < services.Count)
                {
                    s = services[index];
                    p = s.InitPriority;
                }

                if (s == null || p != lastP)
                {
                    // Polls the group once per frame, removing services whose flag is set, until
                    // none remain.
                    while (waitList.Count > 0)
                    {
                        var nextNode = waitList.First;
                        while (nextNode != null)
                        {
                            var node = nextNode;
                            nextNode = node.Next;
                            var ss = node.Value;
                            if (ss.PreSetupIsComplete)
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

                StartCoroutine(s.PreSetupAsync());
            }
            // Starts with lastP still holding the last group's priority and an empty wait list, so
            // the first step at most resets lastP. Groups then run as in the first pass, but
            // through SetupAsync and SetupIsComplete.
            for (var index = 0; index <= services.Count; index++)
            {

                SystemService s = null;
                var p = 0;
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
                                // Published once per service, at the poll where its setup is first
                                // seen complete.
                                this.Publish(new OnSystemServiceLoadedEvent(){ service = ss});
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
                StartCoroutine(s.SetupAsync());
            }
        }

        public IEnumerator StartLoadServices(GameApplication application)
        {
            // The manager pre-sets itself up before any other service, and GameApplication is
            // assigned only after that.
            Init(application.MainEventDispatcher);
            StartCoroutine(PreSetupAsync());
            while (!PreSetupIsComplete)
            {
                yield return null;
            }
            GameApplication = application;

            // Only enabled components on the holder take part; disabled ones never get Init.
            var services = serviceHolder.GetComponents<SystemService>().Where(s => s.enabled);

            
            var serviceList = new List<SystemService>();
            serviceList.AddRange(services);
            yield return StartCoroutine(SetupGameService(serviceList));

            CachedData();

            Debug.Log("all service is loaded");

        }

        /// <summary>
        /// Each condition only reads a singleton's Instance property and every branch is empty, so
        /// any effect comes from those getters themselves.
        /// </summary>
        void CachedData()
        {
            if (!SingletonMonoBehavior<GameApplication>.Instance)
            { }
            if (!SingletonMonoBehavior<GameServiceManager>.Instance)
            { }
            if (!SingletonMonoBehavior<LevelManagerService>.Instance)
            { }
            if (!SingletonMonoBehavior<TextureManagerService>.Instance)
            { }
            if (!SingletonMonoBehavior<BubbleEntityFactory>.Instance)
            { }
            if (!SingletonMonoBehavior<BubbleEntityManager>.Instance)
            { }
            if (!SingletonMonoBehavior<Bubble.Audio.AudioManager>.Instance)
            { }
            if (!SingletonMonoBehavior<Core.LocalPushManager>.Instance)
            { }
            if (!SingletonMonoBehavior<FacebookManager>.Instance)
            { }
            if (!SingletonMonoBehavior<MainAudioListener>.Instance)
            { }
        }
    }
}
