using System;
using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Runs TaskState coroutines on one persistent object, so a task keeps running whatever
    /// object started it.
    /// </summary>
    public class TaskManager : MonoBehaviour
    {
        /// <summary>
        /// A coroutine with start and finish notifications. OnFinishedEvent gets false (not
        /// stopped early) once the coroutine has run to its end.
        /// </summary>
        public class TaskState
        {
            private IEnumerator _coroutine;

            public event Action OnStartEvent;
            public event Action<bool> OnFinishedEvent;

            public TaskState(IEnumerator coroutine)
            {
                _coroutine = coroutine;
            }

            public bool Running { get; private set; }

            public void SetCoroutine(IEnumerator coroutine)
            {
                _coroutine = coroutine;
            }

            public void Start()
            {
                Running = true;
                if (OnStartEvent != null)
                {
                    OnStartEvent();
                }
                Host.StartCoroutine(CallWrapper(_coroutine));
            }

            private IEnumerator CallWrapper(IEnumerator coroutine)
            {
                while (Running)
                {
                    if (coroutine != null && coroutine.MoveNext())
                    {
                        yield return coroutine.Current;
                    }
                    else
                    {
                        Running = false;
                    }
                }
                if (OnFinishedEvent != null)
                {
                    OnFinishedEvent(false);
                }
            }
        }

        private static TaskManager _host;

        private static TaskManager Host
        {
            get
            {
                if (_host == null)
                {
                    var go = new GameObject("TaskManager");
                    DontDestroyOnLoad(go);
                    _host = go.AddComponent<TaskManager>();
                }
                return _host;
            }
        }
    }
}
