namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// A bubble left the board.
    /// </summary>
    public struct OnBubbleDetachEvent
    {
        public BubbleLogicEntity bubbleLogic;
    }
}
