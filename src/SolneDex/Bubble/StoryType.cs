namespace SolneDex.Bubble
{
    /// <summary>
    /// Bonus source ids for AN_GameAnalytics.ExtraBonus given by story events.
    /// </summary>
    public static class StoryType
    {
        public const int Reward = 2;
    }
}
