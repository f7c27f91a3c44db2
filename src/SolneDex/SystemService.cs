using System.Collections;
using UnityEngine;

namespace SolneDex
{
    /// <summary>
    /// A service started by the kernel in two phases, pre-setup and setup. Each phase ends when
    /// its OnFinish method sets the matching IsComplete flag; the defaults finish at once.
    /// </summary>
    public class SystemService : MonoBehaviour
    {
        public virtual int InitPriority
        {
            get { return 0; }
        }

        public EventDispatcher EventDispatcher { get; private set; }

        public bool PreSetupIsComplete { get; private set; }

        public bool SetupIsComplete { get; private set; }

        internal virtual void Init(EventDispatcher e)
        {
            EventDispatcher = e;
        }

        public virtual IEnumerator PreSetupAsync()
        {
            OnFinishPreSetup();
            yield break;
        }

        public virtual void OnFinishPreSetup()
        {
            PreSetupIsComplete = true;
        }

        public virtual IEnumerator SetupAsync()
        {
            OnFinishSetup();
            yield break;
        }

        public virtual void OnFinishSetup()
        {
            SetupIsComplete = true;
        }

        public EventDispatcher.EventCallback<TEvent> OnEvent<TEvent>()
        {
            return EventDispatcher.OnEvent<TEvent>();
        }

        public void Publish<TEvent>(TEvent eventMessage, bool post = false, bool immediately = false)
        {
            EventDispatcher.Publish(eventMessage, post, immediately);
        }
    }
}
