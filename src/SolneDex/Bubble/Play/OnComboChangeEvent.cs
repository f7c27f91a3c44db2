namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The combo count changed.
    /// </summary>
    public struct OnComboChangeEvent
    {
        public int Combo;
    }
}
