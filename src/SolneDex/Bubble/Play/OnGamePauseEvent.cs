namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Play is paused.
    /// </summary>
    public struct OnGamePauseEvent
    {
    }
}
