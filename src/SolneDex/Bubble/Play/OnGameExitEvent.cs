namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The play is left for the level map.
    /// </summary>
    public struct OnGameExitEvent
    {
    }
}
