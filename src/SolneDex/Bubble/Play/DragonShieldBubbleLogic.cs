namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Shield bubble of the HIT mode; the dragon sits on these and the level is won when none is
    /// left. A player bubble landing next to it takes a life; when it breaks, the dragon on it
    /// flies to the next shield, and when it falls, the dragon leaves.
    /// </summary>
    public class DragonShieldBubbleLogic : BubbleLogicEntity
    {
        const float FlyDelay = 0.5f;

        public override void OnPlayerBubbleAttached(BubbleLogicEntity bubbleAmmo)
        {
            m_killable.takeDamage(bubbleAmmo, BubbleHitType.HitByPlayer, 0f);
        }

        public override void OnBubbleDestroy()
        {
            m_playScene.bubbleFinder.removeSearchPoint(m_bubbleDef);
            HitGameMode mode = m_playScene.gameMode as HitGameMode;
            DragonActorEntity dragon = mode != null ? mode.m_dragonLogic.m_dragonEntity : null;
            if (dragon != null && dragon.transform.parent == m_cachedTransform)
            {
                if (m_killable.killedReason == BubbleHitType.None)
                {
                    mode.m_dragonLogic.OnShieldForceDestroy(this);
                }
                else
                {
                    mode.m_dragonLogic.FlyToNextBubble(FlyDelay);
                }
            }
            base.OnBubbleDestroy();
            m_playScene.gameMode.m_gamePlayTarget.OnDropToTarget();
        }
    }
}
