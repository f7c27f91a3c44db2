/*
 * Runs a fire shot that passes through the board. Shoot moves the shot to the falling-bubble layer
 * and starts its flight. Each Update sweeps a circle from the last position to the current one and
 * kills the attached bubbles that can burn. Hitting the roof wall ends the flight, and BurnOut
 * then publishes the match events with the burnt list and destroys the shot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The fire shot never sticks: it flies through the board, burning every bubble it touches
    /// that fire can take, bounces off the side walls and burns out at the roof.
    /// </summary>
    public class FireBubbleLogic : BubbleLogicEntity
    {
        /// <summary>
        /// This is a fixed buffer for the sweep, so a frame that touches more than 16 colliders
        /// sees only the first 16.
        /// </summary>
        readonly RaycastHit2D[] _hits = new RaycastHit2D[16];
        readonly List<BubbleLogicEntity> _burnt = new List<BubbleLogicEntity>();
        /// <summary>
        /// This is where the next sweep starts. Shoot sets it, and it moves to the current position
        /// after each cast.
        /// </summary>
        Vector2 _lastPosition;
        bool _isFlying;

        public override void OnSpawn()
        {
            base.OnSpawn();
            _isFlying = false;
            _burnt.Clear();
        }

        /// <summary>
        /// In flight the bubble moves on the layer of falling bubbles, which passes through the
        /// board and meets only the walls.
        /// </summary>
        public override void Shoot(Vector2 direction)
        {
            base.Shoot(direction);
            foreach (var t in m_bubbleActor.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = BubbleLayer.m_hangLayerIndex;
            }
            _lastPosition = m_cachedTransform.position;
            _isFlying = true;
        }

        void Update()
        {
            if (!_isFlying)
            {
                return;
            }
            Vector2 position = m_cachedTransform.position;
            Vector2 path = position - _lastPosition;
            // Sweeping from the last position covers the whole path of the frame, so a fast shot
            // can't skip bubbles between frames. Only the attached layer is searched.
            int count = Physics2D.CircleCastNonAlloc(_lastPosition, m_bubbleActor.m_bubbleRadius, path, _hits, path.magnitude, 1 << BubbleLayer.m_attachedLayerIndex);
            _lastPosition = position;
            var entityManager = SingletonMonoBehavior<BubbleEntityManager>.Instance;
            for (int i = 0; i < count; i++)
            {
                var proxy = _hits[i].collider.GetComponent<EntityColliderProxy>();
                if (proxy == null || proxy.entityType != EntityType.Type.BubbleRender)
                {
                    continue;
                }
                BubbleLogicEntity bubble = (proxy.Entity as BubbleRender).m_logicDef;
                // Skips bubbles that have no logic, are not attached and visible, are of a type
                // that can't be lava, or are invincible.
                if (bubble == null || !bubble.IsAttachedAndVisible || !entityManager.CanbeLava(bubble.m_bubbleType) || bubble.m_killable.IsInvincible)
                {
                    continue;
                }
                bubble.m_killable.kill(BubbleHitType.KillByBurnSkill);
                _burnt.Add(bubble);
            }
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            var proxy = collision.collider.GetComponent<WallColliderProxy>();
            if (!_isFlying || proxy == null)
            {
                return;
            }
            WallEntity wall = proxy.wallEntity;
            SingletonMonoBehavior<Audio.AudioManager>.Instance.PlaySound(wall.bounceSoundType, gameObject);
            // Side walls only play the bounce sound; only the roof ends the flight.
            if (wall.m_wallType == EntityType.WallType.Roof)
            {
                BurnOut();
            }
        }

        void BurnOut()
        {
            _isFlying = false;
            var hitResults = new List<BubbleHitResult>();
            // The match event is published for both flag values with an empty hit list. The burnt
            // flag is true when at least one bubble was killed.
            PublishMatchEvent(false, hitResults, _burnt.Count > 0, _burnt);
            PublishMatchEvent(true, hitResults, _burnt.Count > 0, _burnt);
            _burnt.Clear();
            DestroyBubble(0f, 0.1f);
        }

        public override void OnBubbleDestroy()
        {
            _isFlying = false;
            base.OnBubbleDestroy();
        }
    }
}
