namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// A play starts; isRestart when the level is replayed in place.
    /// </summary>
    public struct OnGameStartEvent
    {
        public bool isRestart;
    }
}
