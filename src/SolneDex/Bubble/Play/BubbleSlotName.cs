namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Shooter slots in loading order; First is the one that fires.
    /// </summary>
    public enum BubbleSlotName
    {
        First = 0,
        Second = 1,
        Third = 2,
        Max,
    }
}
