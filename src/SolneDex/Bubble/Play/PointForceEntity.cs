using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// A short push on the bubbles around its position: board bubbles shake, falling ones are
    /// pushed. The push weakens with distance and, with an angle clamp, only reaches bubbles whose
    /// direction from the point lies within the clamp (dot product with the given direction).
    /// </summary>
    public class PointForceEntity : EntityBase
    {
        Vector2 _direction;
        float _minDot;
        float _maxDot;
        float _radius;
        float _strength;
        float _timeLeft;

        public override EntityType.Type entityType
        {
            get { return EntityType.Type.PointForce; }
        }

        public override void Reset()
        {
            base.Reset();
            _direction = Vector2.zero;
            _minDot = -1f;
            _maxDot = 1f;
            _timeLeft = 0f;
        }

        public void SetAngleClamp(Vector2 direction, float min, float max)
        {
            _direction = direction;
            _minDot = min;
            _maxDot = max;
        }

        public void SetRadius(float radius)
        {
            _radius = radius;
        }

        /// <summary>
        /// Pushes for the duration, then returns to the pool.
        /// </summary>
        public void ApplyForce(float strength, float duration)
        {
            _strength = strength;
            _timeLeft = duration;
            Despawn(duration);
        }

        void FixedUpdate()
        {
            if (_timeLeft <= 0f)
            {
                return;
            }
            _timeLeft -= Time.fixedDeltaTime;
            var playScene = GamePlayScene.Instance;
            foreach (var bubble in playScene.bubbleMananger.m_attachedBubbleRenderList)
            {
                Vector2 push = PushAt(bubble.m_cachedTransform.position);
                if (push != Vector2.zero)
                {
                    bubble.m_bubbleActor.Shake(push * Time.fixedDeltaTime);
                }
            }
            foreach (var body in playScene.levelTransform.hangRoot.GetComponentsInChildren<Rigidbody2D>())
            {
                body.AddForce(PushAt(body.position));
            }
        }

        Vector2 PushAt(Vector2 position)
        {
            Vector2 offset = position - (Vector2)transform.position;
            float distance = offset.magnitude;
            if (distance >= _radius || distance < 1e-4f)
            {
                return Vector2.zero;
            }
            Vector2 dir = offset / distance;
            if (_direction != Vector2.zero)
            {
                float dot = Vector2.Dot(dir, _direction);
                if (dot < _minDot || dot > _maxDot)
                {
                    return Vector2.zero;
                }
            }
            return dir * (_strength * (1f - distance / _radius));
        }
    }
}
