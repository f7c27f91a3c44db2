namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The last board bubble of this type and colour is gone.
    /// </summary>
    public struct OnBubbleTypeRunOutEvent
    {
        public BubbleTypeColor typeColor;
    }
}
