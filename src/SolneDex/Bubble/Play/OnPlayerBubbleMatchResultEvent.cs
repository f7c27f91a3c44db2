namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Outcome of a shot once its matches are known.
    /// </summary>
    public struct OnPlayerBubbleMatchResultEvent
    {
        public enum State
        {
            Match,
            Miss,
            TriggerEffect,
            Clear
        }

        public State state;

        public BubbleLogicEntity bubble;
    }
}
