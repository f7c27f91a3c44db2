namespace SolneDex.Bubble
{
    /// <summary>
    /// How a play session ended.
    /// </summary>
    public enum GamePlayResultType
    {
        Win,
        Lost,
        Surrender,
    }
}
