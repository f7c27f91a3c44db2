namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Damage and death of one bubble logic.
    /// </summary>
    public class BubbleKillable
    {
        readonly BubbleLogicEntity _owner;

        public BubbleKillable(BubbleLogicEntity owner)
        {
            _owner = owner;
        }

        public bool IsInvincible
        {
            get { return _owner.Data.IsInvincible; }
        }

        /// <summary>
        /// What killed the bubble; None while it lives.
        /// </summary>
        public BubbleHitType killedReason { get; private set; }

        /// <summary>
        /// The bubble counts as dead at once and leaves the board after the delay. Invincible
        /// bubbles survive.
        /// </summary>
        public void kill(BubbleHitType hitType, float delay = 0.0f)
        {
            if (!_owner.m_isAlive || IsInvincible)
            {
                return;
            }
            killedReason = hitType;
            _owner.m_isAlive = false;
            _owner.DestroyBubble(delay, 0.1f);
        }

        /// <summary>
        /// One life less; the last one kills the bubble. Invincible bubbles take no damage.
        /// </summary>
        public void takeDamage(BubbleLogicEntity source, BubbleHitType hitType, float delay)
        {
            if (!_owner.m_isAlive || IsInvincible)
            {
                return;
            }
            _owner.m_health--;
            if (_owner.m_health <= 0)
            {
                kill(hitType, delay);
            }
        }
    }
}
