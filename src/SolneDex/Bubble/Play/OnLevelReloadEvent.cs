namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The board was built again from the level definition.
    /// </summary>
    public struct OnLevelReloadEvent
    {
    }
}
