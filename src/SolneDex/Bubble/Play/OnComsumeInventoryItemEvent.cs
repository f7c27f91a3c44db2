namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// An inventory item was used: itemType when known, otherwise the bubble type that stands for it.
    /// </summary>
    public struct OnComsumeInventoryItemEvent
    {
        public InventoryItemType.Name itemType;

        public BubbleType.Type bubbleType;
    }
}
