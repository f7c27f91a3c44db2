namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Chameleon bubble: shown in its current colour like a regular bubble.
    /// </summary>
    public class ChameleonBubbleRender : RegularBubbleRender
    {
        public override BubbleType.Type bubbleType { get { return BubbleType.Type.ChameleonBubble; } }
    }
}
