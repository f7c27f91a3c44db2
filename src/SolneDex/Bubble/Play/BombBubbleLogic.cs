using System.Collections.Generic;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Bomb (radius 2) and small bomb (radius 1). A shot bomb explodes where it lands; a bomb on
    /// the board explodes when a player bubble lands next to it, unless it is frozen or covered.
    /// The bomb leaves the board first, so the explosion's rays start clear of it.
    /// </summary>
    public class BombBubbleLogic : TroubledBaseBubbleLogic
    {
        public int m_explosionRadius
        {
            get { return m_bubbleType == BubbleType.Type.SmallBombBubble ? 1 : 2; }
        }

        public override void OnPlayerBubbleAttached(BubbleLogicEntity bubbleAmmo)
        {
            if (!m_isAlive || Attr != 0)
            {
                base.OnPlayerBubbleAttached(bubbleAmmo);
                return;
            }
            m_playScene.levelModifyManager.PerformAction(Explode());
        }

        public override void TriggerPlayerBubbleEffect(List<BubbleHitResult> hitResults, BubbleLogicEntity hitBubble)
        {
            var explosion = Explode();
            explosion.m_onEndRayEvent += () => PublishMatchEvent(false, hitResults, explosion.m_matchList.Count > 0, explosion.m_matchList);
            explosion.onEventComplete += () => PublishMatchEvent(true, hitResults, explosion.m_matchList.Count > 0, explosion.m_matchList);
            m_playScene.levelModifyManager.PerformAction(explosion);
        }

        LMExplosionAction Explode()
        {
            int radius = m_explosionRadius;
            var explosion = LMExplosionAction.Create(this, radius);
            explosion.m_layerMask = (1 << BubbleLayer.m_attachedLayerIndex) | 1;
            m_killable.kill(radius == 1 ? BubbleHitType.KillByBombSkill_Small : BubbleHitType.KillByBombSkill_Big);
            return explosion;
        }
    }
}
