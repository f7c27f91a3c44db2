using System;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Score popup above a bucket; catches add to it until it starts fading out.
    /// </summary>
    public class BucketScoreEntity : BubbleScoreEntityBase
    {
        public event Action OnScoreDespawnEvent;

        public override EntityType.Type entityType
        {
            get { return EntityType.Type.BucketScore; }
        }

        public void PlayAnim()
        {
            throw new NotImplementedException();
        }

        public bool IsInFadeOut()
        {
            throw new NotImplementedException();
        }

        public override void OnDespawn()
        {
            base.OnDespawn();
            if (OnScoreDespawnEvent != null)
            {
                OnScoreDespawnEvent();
            }
            OnScoreDespawnEvent = null;
        }
    }
}
