using SolneDex;

/// <summary>
/// Sent to the kernel by a content scene once the kernel is loaded and the scene is set up.
/// </summary>
public struct OnSceneLoadedEvent
{
    public BaseScene scene;
}
