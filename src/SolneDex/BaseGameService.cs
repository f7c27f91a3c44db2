namespace SolneDex
{
    /// <summary>
    /// A service that lives in a content scene. The scene loader inits it with the scene's
    /// dispatcher and drives only its setup phase.
    /// </summary>
    public class BaseGameService : SystemService
    {
    }
}
