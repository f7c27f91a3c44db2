namespace SolneDex.Bubble
{
    /// <summary>
    /// Named status-bar feature flags, in StatusBar.Direction bits.
    /// </summary>
    public static class StatusBarType
    {
        public const int CommonBar = (int)StatusBar.Direction.TOP_BAR;
    }
}
