namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Super mode turned on (count is its level) or off.
    /// </summary>
    public struct OnSuperModeEvent
    {
        public bool IsSuper;

        public int count;
    }
}
