namespace SolneDex.Bubble
{
    /// <summary>
    /// Boosters chosen in the start dialog before a level.
    /// </summary>
    public enum PreGameBoosterType
    {
        Add_10_Bubble,
        LAVA
    }
}
