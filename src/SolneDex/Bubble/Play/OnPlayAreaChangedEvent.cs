namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The play area of the board changed.
    /// </summary>
    public struct OnPlayAreaChangedEvent
    {
    }
}
