namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Life stage of a bubble: loaded or flying ammo, fixed on the board, or falling off it.
    /// </summary>
    public enum BubbleState
    {
        None = 0,
        Ammo,
        Attached,
        Hang,
    }
}
