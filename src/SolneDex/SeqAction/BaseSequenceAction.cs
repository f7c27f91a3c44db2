/*
 * Base class for one step of a timed sequence. SequenceActionManager calls Init when the action is
 * added and then runs RunWraper as a coroutine. RunWraper raises the start event and calls
 * OnUpdate every frame until a subclass sets m_isComplete, a skip is requested or the timeout
 * passes, and it always ends by raising completion. Subclasses that override the hooks call base
 * to keep the events firing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.SeqAction
{
    public abstract class BaseSequenceAction
    {
        public event Action m_eventOnStart;

        public event Action m_eventOnComplete;

        protected bool _isSkipRequest;

        public bool m_isComplete
        {
            get;
            protected set;
        }

        public bool m_isInit
        {
            get;
            protected set;
        }

        public bool m_isSkipable { get; set; }

        public bool IsSkipRequest
        {
            get
            {
                return _isSkipRequest;
            }
            // A skip request is dropped while m_isSkipable is false.
            set
            {
                if (m_isSkipable)
                {
                    _isSkipRequest = value;
                }
            }
        }

        public float m_timeOutDuration
        {
            get;
            set;
        }

        public float m_elapsedTime
        {
            get;
            protected set;
        }

        public SequenceActionManager m_actionManager
        {
            get;
            protected set;
        }

        public virtual void Init(SequenceActionManager am)
        {
            m_actionManager = am;
            m_isInit = true;
            _isSkipRequest = false;

            m_timeOutDuration = 0f;

            m_elapsedTime = 0f;

            // Init makes every action skipable, so a subclass that wants otherwise must change
            // this after Init runs.
            m_isSkipable = true;
        }

        protected virtual void OnStart()
        {
            if (m_eventOnStart != null)
            {
                m_eventOnStart();
            }
        }

        protected virtual void OnUpdate(float dt) {}

        protected virtual void OnComplete()
        {
            if (m_eventOnComplete != null)
            {
                m_eventOnComplete();
            }
        }

        public IEnumerator RunWraper()
        {
            OnStart();
            while (!m_isComplete && !IsSkipRequest)
            {
                OnUpdate(Time.deltaTime);

                m_elapsedTime += Time.deltaTime;

                // A timeout of 0 means none; otherwise passing it counts as completion.
                if (m_timeOutDuration != 0 && m_elapsedTime > m_timeOutDuration)
                {
                    m_isComplete = true;
                    break;
                }
                yield return null;
            }
            // Finishing early without a skip still lasts the full timeout; with a timeout of 2 and
            // completion at 0.5 seconds, it waits 1.5 more seconds before OnComplete.
            if (!IsSkipRequest && m_timeOutDuration > 0
                && m_elapsedTime < m_timeOutDuration)
            {
                yield return new WaitForSeconds(m_timeOutDuration - m_elapsedTime);
            }
            OnComplete();
        }
    }
}
