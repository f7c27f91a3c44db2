/*
 * Floating score label. When OnAnimOver is called, it waits for a delay, then rises by yDelta,
 * fades from opaque to targetAlpha and shrinks to half size over the same duration, and finally
 * despawns itself. Despawning kills any tween still on the text transform, and Update keeps the
 * entity unrotated.
 */
using UnityEngine;
using DG.Tweening;

namespace SolneDex.Bubble.Play
{
    public class BubbleScoreEntity : BubbleScoreEntityBase
    {
        [SerializeField]
        float yDelta = 0.0f;
        [SerializeField]
        float duration = 0.0f;
        [SerializeField]
        float delay = 0.0f;
        [SerializeField]
        float targetAlpha = 0.0f;

        public override EntityType.Type entityType
        {
            get
            {
                return EntityType.Type.BubbleScore;
            }
        }

        /// <summary>
        /// The rise is relative to the current local Y, so with y at 0.2 and yDelta 1 the text ends
        /// at 1.2. The move, fade and scale tweens are joined so that they run together in one
        /// sequence.
        /// </summary>
        public void OnAnimOver()
        {
            var tween1 = textMesh.transform.DOLocalMoveY(textMesh.transform.localPosition.y + yDelta, duration);
            var tween2 = DOVirtual.Float(1, targetAlpha, duration, (value) => {
                Color c = textMesh.color;
                textMesh.color = new Color(c.r, c.g, c.b, value);
            }).SetEase(Ease.OutSine);
            var tween3 = textMesh.transform.DOScale(new Vector3(0.5f, 0.5f, 1), duration);

            DOTween.Sequence().Append(tween1).Join(tween2).Join(tween3).OnComplete(() =>
            {
                this.Despawn();
            })
            .SetDelay(delay)
            .SetTarget(textMesh.transform);
        }

        public override void OnDespawn()
        {
            // Kills the tweens that target the text transform, and the sequence counts as one of
            // them through SetTarget. A despawn before the sequence ends therefore stops it before
            // its OnComplete can call Despawn again.
            textMesh.transform.DOKill();

            base.OnDespawn();
        }

        void Update()
        {
            // Rotation is reset every frame, so the label stays upright even when a parent
            // rotates.
            transform.rotation = Quaternion.identity;
        }

        public override void Reset()
        {
            base.Reset();
        }
    }
}
