namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// A bubble was shot (isFinished false) or its flight ended (isFinished true).
    /// </summary>
    public struct OnShootBubbleEvent
    {
        public BubbleLogicEntity bubbleLogic;

        public bool isFinished;
    }
}
