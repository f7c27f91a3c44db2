/*
 * Fades a CanvasGroup from 0 to 1 over m_duration with DOTween and marks the action complete when
 * the tween ends.
 */
using UnityEngine;
using DG.Tweening;

namespace SolneDex.SeqAction
{
    public class CanvasGroupFadeInAction : BaseSequenceAction
    {
        public CanvasGroup m_canvasGroup;
        public float m_duration;

        protected override void OnUpdate(float dt)
        {
            base.OnUpdate(dt);
        }

        private void AnimComplete()
        {
            m_isComplete = true;
        }

        protected override void OnStart()
        {
            m_canvasGroup.alpha = 0f;
            m_canvasGroup.DOFade(1f, m_duration).OnComplete(AnimComplete);

            base.OnStart();
        }

        /// <summary>
        /// Forcing alpha to 1 and killing the tween leaves the group fully visible even when a skip
        /// or timeout ends the action before the fade does.
        /// </summary>
        protected override void OnComplete()
        {
            m_canvasGroup.alpha = 1f;

            m_canvasGroup.DOKill();

            base.OnComplete();
        }
    }
}
