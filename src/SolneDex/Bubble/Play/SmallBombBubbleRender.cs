namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The bomb render of the small bomb.
    /// </summary>
    public class SmallBombBubbleRender : BombBubbleRender
    {
        public override BubbleType.Type bubbleType { get { return BubbleType.Type.SmallBombBubble; } }
    }
}
