namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The goal of the game mode is reached.
    /// </summary>
    public struct OnGameTargetComplete
    {
        public GamePlayTarget target;
    }
}
