namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Source of extra ammo dropped into the shooter.
    /// </summary>
    public enum ReplenishmentReason
    {
        Award10,
        Replenishment
    }
}
