namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Every bubble of the level is on the board.
    /// </summary>
    public struct OnLevelLoadedEvent
    {
    }
}
