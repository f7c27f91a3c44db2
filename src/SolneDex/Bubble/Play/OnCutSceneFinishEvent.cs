namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// A cut scene of the play scene has ended.
    /// </summary>
    public struct OnCutSceneFinishEvent
    {
        public BaseGamePlayCutScene cutScene;
    }
}
