namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Asks for the board to be built from the level definition.
    /// </summary>
    public struct OnLoadLevelEvent
    {
    }
}
