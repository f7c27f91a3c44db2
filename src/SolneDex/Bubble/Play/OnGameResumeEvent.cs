namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Play runs again.
    /// </summary>
    public struct OnGameResumeEvent
    {
    }
}
