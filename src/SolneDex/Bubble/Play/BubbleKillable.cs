using System;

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

        public void kill(BubbleHitType hitType, float delay = 0.0f)
        {
            throw new NotImplementedException();
        }

        public void takeDamage(BubbleLogicEntity source, BubbleHitType hitType, float delay)
        {
            throw new NotImplementedException();
        }
    }
}
