namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The player tapped an inventory item; bubbleType is the bubble it loads.
    /// </summary>
    public struct OnPlayerClickInventoryItemEvent
    {
        public InventoryItemType.Name type;

        public BubbleType.Type bubbleType;

        public bool fromTutorial;
    }
}
