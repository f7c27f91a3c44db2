namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Whether a bubble is shown on the board.
    /// </summary>
    public enum Visibility
    {
        Visible,
        Invisible
    }
}
