namespace SolneDex.Bubble
{
    /// <summary>
    /// Argument values reported with AN_GameAnalytics calls.
    /// </summary>
    public static class GameAnalyticsArgsName
    {
        /// <summary>
        /// Bonus source ids for ExtraBonus.
        /// </summary>
        public enum ExtraBonusName
        {
            luckyDraw = 1,
        }
    }
}
