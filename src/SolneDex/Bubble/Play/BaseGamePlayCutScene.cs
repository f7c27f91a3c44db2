/*
 * Base for play-scene cut scenes that run as coroutines through a TaskManager.TaskState created in
 * Init. StartCutScene hands the overridable _cutScene coroutine to that task state and starts it.
 * The task state's start and finish callbacks go to OnStart and OnFinish. OnFinish raises
 * m_OnCutSceneFinishEvent whether or not the scene stopped early. Init must run before
 * StartCutScene or IsRunning, because both use m_taskState.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SolneDex.Bubble.Dialog;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Play
{
    public abstract class BaseGamePlayCutScene : BaseGameService
    {
        public abstract PlaySceneCutSceneManager.CutSceneType type { get; }
        protected TaskManager.TaskState m_taskState;

        public event Action<BaseGamePlayCutScene> m_OnCutSceneFinishEvent;
        public virtual bool CanBlockPlayerAction { get; protected set; }

        internal override void Init(EventDispatcher e)
        {
            base.Init(e);
            RunningCount = 0;
            CanBlockPlayerAction = true;

            m_taskState = new TaskManager.TaskState(null);

            m_taskState.OnStartEvent += OnStart;
            m_taskState.OnFinishedEvent += OnFinish;
        }

        public int RunningCount { get; protected set; }

        public bool IsRunning 
        { 
            get
            { 
                return m_taskState.Running; 
            } 
        }

        public virtual void StartCutScene()
        {
            m_taskState.SetCoroutine(_cutScene());
            m_taskState.Start();
        }

        protected virtual IEnumerator _cutScene()
        {
            yield break;
        }


        protected virtual void OnStart() { }

        protected virtual void OnFinish(bool stoppedEarly)
        {
            if (m_OnCutSceneFinishEvent != null)
                m_OnCutSceneFinishEvent(this);
        }
    }
}
