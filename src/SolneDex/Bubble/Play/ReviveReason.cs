namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Why play resumes after a loss: bought or granted ammo, or a restart of the level.
    /// </summary>
    public enum ReviveReason
    {
        Replenishment,
        Restart
    }
}
