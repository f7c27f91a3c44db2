using DG.Tweening;
using UnityEngine;
using SolneDex.Bubble.Widget;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Flies a star from m_fromPosition to the reached star of the progress bar.
    /// </summary>
    public class GetStarBubbleVisualEffect : BubbleVisualEffect
    {
        [SerializeField]
        float _flyTime = 0.8f;

        public Vector3 m_fromPosition;
        public Vector3 m_targetPosition;
        public StarProgressBarStar m_targetStar;

        public override EntityType.Type entityType
        {
            get { return EntityType.Type.VisualEffect_Get_Star; }
        }

        /// <summary>
        /// Completes and returns to the pool when the star arrives.
        /// </summary>
        public override void TriggerEffect()
        {
            transform.position = m_fromPosition;
            transform.DOPath(new[] { m_fromPosition, m_targetPosition }, _flyTime).OnComplete(() =>
            {
                OnComplete();
                Despawn();
            });
        }
    }
}
