// Stand-in for UnityEngine (Unity engine): AsyncOperation (scene loads run at the start of the next frame).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        readonly Action work;
        bool allowActivation = true;

        internal AsyncOperation(Action work)
        {
            this.work = work;
        }

        /// <summary>An operation that is already finished.</summary>
        internal AsyncOperation()
        {
            isDone = true;
            progress = 1f;
        }

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        public int priority { get; set; }

        /// <summary>While false, a scene load stops at 0.9 progress and does not switch scenes.</summary>
        public bool allowSceneActivation
        {
            get { return allowActivation; }
            set { allowActivation = value; }
        }

        internal void Complete()
        {
            if (isDone) return;
            work?.Invoke();
            isDone = true;
            progress = 1f;
        }
    }
}
