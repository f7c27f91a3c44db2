namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Why an ammo bubble was created; None for bubbles drawn from the normal queue.
    /// </summary>
    public enum BubbleSpawnReason
    {
        None,
        Inventory,
        Tutorials,
        UserReplenishment,
        BubbleGenerator,
        MagicBottle
    }
}
