using DG.Tweening;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The HIT-mode dragon flying between shield bubbles for its DragonLogic.
    /// </summary>
    public class DragonActorEntity : ActorEntity
    {
        /// <summary>
        /// Flight speed, world units per second.
        /// </summary>
        [SerializeField]
        float _flySpeed = 4f;

        public DragonLogic m_logic;

        public override EntityType.Type entityType
        {
            get { return EntityType.Type.DragonActor; }
        }

        /// <summary>
        /// Flies onto the shield bubble, stays on it (moving with the board) and reports arrival.
        /// </summary>
        public void FlyToBubble(DragonShieldBubbleLogic bubble)
        {
            transform.DOKill();
            Vector3 target = transform.parent.InverseTransformPoint(bubble.m_cachedTransform.position);
            target.z = transform.localPosition.z;
            transform.DOLocalMove(target, _flySpeed).SetSpeedBased().OnComplete(() =>
            {
                transform.SetParent(bubble.m_cachedTransform, true);
                m_logic.OnReachBubble();
            });
        }

        /// <summary>
        /// Flies up out of the frame and returns to the pool.
        /// </summary>
        public void Hide()
        {
            transform.DOKill();
            Vector3 target = transform.localPosition + new Vector3(0f, 10f, 0f);
            transform.DOLocalMove(target, _flySpeed).SetSpeedBased().OnComplete(Recyle);
        }

        public void Recyle()
        {
            transform.DOKill();
            Despawn();
        }
    }
}
