namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// A player bubble landing next to it bursts it, and three bubbles fly from it into the
    /// shooter. A frozen one gives nothing.
    /// </summary>
    public class Award3BubbleLogic : TroubledBaseBubbleLogic
    {
        const int AwardCount = 3;

        public override void OnPlayerBubbleAttached(BubbleLogicEntity bubbleAmmo)
        {
            if (!m_isAlive || HasAttrFlag((uint)BubbleAttrType.Ice))
            {
                return;
            }
            m_killable.kill(BubbleHitType.HitByPlayer);
            AwardBubbleVisualEffect effect = m_playScene.prefabFactory.SpawnEntity<AwardBubbleVisualEffect>(EntityType.Type.VisualEffect_Award);
            effect.transform.SetParent(m_playScene.levelTransform.effectRoot.transform, false);
            effect.m_spawnPosition = m_cachedTransform.position;
            effect.m_spawnRadius = m_playScene.gameLevel.bubbleCellRadius;
            effect.m_destinationPosition = m_playScene.bubbleShooter.GetFirstSlotPosition();
            effect.m_awardCount = AwardCount;
            effect.TriggerEffect();
        }
    }
}
