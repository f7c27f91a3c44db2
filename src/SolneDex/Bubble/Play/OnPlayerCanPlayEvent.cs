namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The start cut scene is over and the player may play.
    /// </summary>
    public struct OnPlayerCanPlayEvent
    {
    }
}
