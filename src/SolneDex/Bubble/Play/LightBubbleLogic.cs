namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// A player bubble landing next to a light bubble clears the light's row, unless the light is
    /// frozen or covered.
    /// </summary>
    public class LightBubbleLogic : TroubledBaseBubbleLogic
    {
        public override void OnPlayerBubbleAttached(BubbleLogicEntity bubbleAmmo)
        {
            if (!m_isAlive || Attr != 0)
            {
                base.OnPlayerBubbleAttached(bubbleAmmo);
                return;
            }
            m_playScene.levelModifyManager.PerformAction(LMLightAction.Create(this));
        }
    }
}
