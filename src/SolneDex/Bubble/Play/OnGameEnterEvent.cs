namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The play scene is laid out and the level is about to be set up.
    /// </summary>
    public struct OnGameEnterEvent
    {
    }
}
