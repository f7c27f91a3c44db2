/*
 * Base for queued level changes. LevelModifyManager sets bubbleGame and levelModifyManager just
 * before running an action. It then calls Condition, and if that passes, OnStart, DoAction, then
 * OnSuccess or OnFail according to IsSuccess, and last OnComplete.
 */
using System;
namespace SolneDex.Bubble.Play
{
    public abstract class LevelModifyAction
    {
        public GamePlayScene bubbleGame { get; set; }
        public LevelModifyManager levelModifyManager { get; set; }

        public event Action onEventComplete;
        public event Action onEventFail;
        public event Action onEventSuccess ;

        public virtual bool IsSuccess { get; set; }

        public abstract string ActionName { get; }
        /// <summary>
        /// Returning false makes the manager skip the action entirely, so none of the events fire.
        /// </summary>
        public virtual bool Condition()
        {
            return true;
        }
        /// <summary>
        /// Overrides that skip this call leave IsSuccess at its previous value, which is false on a
        /// new action, so OnFail would run.
        /// </summary>
        public virtual void OnStart()
        {
            IsSuccess = true;
        }
        public virtual void DoAction()
        {
        }
        public virtual void OnComplete()
        {
            if (onEventComplete != null)
                onEventComplete();
        }
        public virtual void OnFail()
        {
            if (onEventFail != null)
                onEventFail();
        }
        public virtual void OnSuccess()
        {
            if (onEventSuccess != null)
                onEventSuccess();
        }
    }
}
