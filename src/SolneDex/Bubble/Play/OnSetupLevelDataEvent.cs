namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The definition of the level about to be played.
    /// </summary>
    public struct OnSetupLevelDataEvent
    {
        public LevelDefinition levelDefinition;
    }
}
