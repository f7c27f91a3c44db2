namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The player's drag on the turret turned valid or invalid for a shot.
    /// </summary>
    public struct OnDragBubbleStateEvent
    {
    }
}
