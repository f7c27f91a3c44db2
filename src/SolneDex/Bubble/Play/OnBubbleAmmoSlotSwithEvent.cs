namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// A shooter slot got another bubble (or none); colorInfo is null for a bubble without colour.
    /// </summary>
    public struct OnBubbleAmmoSlotSwithEvent
    {
        public BubbleSlotName slot;

        public BubbleLogicEntity bubbleAmmo;

        public BubbleColorMap colorInfo;
    }
}
