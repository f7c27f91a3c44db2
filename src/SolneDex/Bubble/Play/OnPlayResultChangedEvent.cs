namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The play state changed; isRevive when play resumes after a loss.
    /// </summary>
    public struct OnPlayResultChangedEvent
    {
        public GameState result;

        public bool isRevive;
    }
}
