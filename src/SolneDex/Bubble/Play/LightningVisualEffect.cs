using DG.Tweening;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Win lightning that starts from m_originatorPosition.
    /// </summary>
    public class LightningVisualEffect : BubbleVisualEffect
    {
        [SerializeField]
        float _duration = 0.5f;

        public Vector3 m_originatorPosition;

        public override EntityType.Type entityType
        {
            get { return EntityType.Type.VisualEffect_Lightning; }
        }

        /// <summary>
        /// Strikes down from the originator, then completes and returns to the pool.
        /// </summary>
        public override void TriggerEffect()
        {
            transform.position = m_originatorPosition;
            transform.localScale = new Vector3(1f, 0f, 1f);
            transform.DOScale(Vector3.one, _duration).OnComplete(() =>
            {
                OnComplete();
                Despawn();
            });
        }
    }
}
