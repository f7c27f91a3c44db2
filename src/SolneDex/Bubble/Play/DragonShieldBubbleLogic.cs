namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Shield bubble of the HIT mode; the dragon sits on these and the level is won when none is
    /// left.
    /// </summary>
    public class DragonShieldBubbleLogic : BubbleLogicEntity
    {
    }
}
