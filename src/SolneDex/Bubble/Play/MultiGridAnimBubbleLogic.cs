namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Animal of the SAVE mode, over one, three or seven cells: cut off from the board, it is
    /// saved and leaves its bubble behind as it falls.
    /// </summary>
    public class MultiGridAnimBubbleLogic : BubbleLogicEntity
    {
        public override void Hang()
        {
            if (!m_isAttachedToGrid)
            {
                return;
            }
            base.Hang();
            m_playScene.gameMode.m_gamePlayTarget.OnDropToTarget();
            MultiGridAnimBubbleRender render = m_bubbleActor as MultiGridAnimBubbleRender;
            if (render != null)
            {
                render.ShowGridBubble = false;
                render.PlaySavedAnim();
            }
        }
    }
}
