/*
 * Runs the added actions one after another on this MonoBehaviour, waiting for each RunWraper
 * coroutine before starting the next. When all are done it raises m_eventOnComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.SeqAction
{
    public class SequenceActionManager : MonoBehaviour
    {
        public event Action m_eventOnComplete;

        private List<BaseSequenceAction> _actionList = new List<BaseSequenceAction>();

        public void AddAction(BaseSequenceAction action)
        {
            // Rejects an action already in the list or already initialised. Actions stay
            // initialised after a run or a Reset, so the same instance cannot be added again.
            if (_actionList.Contains(action) || action.m_isInit)
            {
                Debug.LogError("error");
                return;
            }
            action.Init(this);
            _actionList.Add(action);
        }

        public int RunningActionIndex
        {
            get;
            protected set;
        }

        public BaseSequenceAction RunningAction
        {
            get
            {
                if (RunningActionIndex != -1)
                {
                    return _actionList[RunningActionIndex];
                }
                return null;
            }
        }

        private void Awake()
        {
            Reset();
        }

        public void Reset()
        {
            // Also drops all completion subscribers; Awake calls this, so subscriptions made
            // before Awake are lost.
            RunningActionIndex = -1;
            m_eventOnComplete = null;
            _actionList.Clear();
        }

        public void RunActions()
        {
            // An index of -1 means idle, so calling again while a sequence runs does nothing.
            if (RunningActionIndex == -1)
            {
                StartCoroutine(_runAction());
            }
        }

        private IEnumerator _runAction()
        {
            // Count is read on each pass, so actions added during a run are also run.
            for (int i = 0; i < _actionList.Count; ++i)
            {
                RunningActionIndex = i;
                var action = _actionList[i];
                yield return StartCoroutine(action.RunWraper());
            }
            if (m_eventOnComplete != null)
            {
                m_eventOnComplete();
            }
            RunningActionIndex = -1;
        }
    }
}
