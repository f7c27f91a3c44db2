namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The walls and triggers around the play area are placed.
    /// </summary>
    public struct OnEnvColliderSetupEvent
    {
    }
}
