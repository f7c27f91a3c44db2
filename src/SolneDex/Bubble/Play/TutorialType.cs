namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// In-level tutorials; the names are also the names of their prefabs.
    /// </summary>
    public enum TutorialType
    {
        FirstStart,
        Inventory
    }
}
