namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The play scene and its services are set up.
    /// </summary>
    public struct OnGameLoadedEvent
    {
    }
}
