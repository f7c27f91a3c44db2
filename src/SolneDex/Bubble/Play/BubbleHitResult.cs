namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// How one neighbour reacted when a player bubble attached next to it.
    /// </summary>
    public struct BubbleHitResult
    {
        public BubbleLogicEntity bubbleLogic;
        public bool IsDamgedByHit;
        public bool IsKilledByHit;
    }
}
