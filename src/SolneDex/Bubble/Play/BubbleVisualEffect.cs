using System;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Pooled effect started by TriggerEffect; OnCompleteEvent fires when it has done its work.
    /// </summary>
    public abstract class BubbleVisualEffect : EntityBase
    {
        public event Action OnCompleteEvent;

        public abstract void TriggerEffect();

        /// <summary>
        /// Drops the previous user's completion handlers.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            OnCompleteEvent = null;
        }

        protected void OnComplete()
        {
            if (OnCompleteEvent != null)
            {
                OnCompleteEvent();
            }
        }
    }
}
