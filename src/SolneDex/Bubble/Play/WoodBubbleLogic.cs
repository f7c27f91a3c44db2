namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Wooden block: each player bubble landing next to it takes one life; the first cracks it,
    /// the last breaks it apart.
    /// </summary>
    public class WoodBubbleLogic : BubbleLogicEntity
    {
        public override void OnPlayerBubbleAttached(BubbleLogicEntity bubbleAmmo)
        {
            if (!m_isAlive)
            {
                return;
            }
            WoodBubbleRender render = m_bubbleActor as WoodBubbleRender;
            if (m_health > 1)
            {
                m_health--;
                if (render != null)
                {
                    render.PlayAnimBreak();
                }
            }
            else if (render != null)
            {
                m_health = 0;
                m_isAlive = false;
                render.PlayAnimExplode();
            }
            else
            {
                m_killable.kill(BubbleHitType.HitByPlayer);
            }
        }
    }
}
