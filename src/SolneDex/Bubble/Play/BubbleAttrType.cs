namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Attributes a bubble can carry; each value is its flag in BubbleLogicEntity.Attr.
    /// </summary>
    public enum BubbleAttrType
    {
        Ice = 1,
        Cloud = 2,
    }
}
