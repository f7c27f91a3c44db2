namespace SolneDex.Bubble
{
    public static class GameSettings
    {
        /// <summary>
        /// Canvas reference length of the long screen side: the 640-unit-wide portrait design
        /// (6.4 world units at 100 units each) at 16:9.
        /// </summary>
        public const float DESIGN_HEIGHT = 1136f;
    }
}
