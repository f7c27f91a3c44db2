namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// State of the current play: running, or ended by a win, a loss or a surrender.
    /// </summary>
    public enum GameState
    {
        Playing,
        Win,
        Lose,
        Surrender
    }
}
