using SolneDex;

/// <summary>
/// Published on the kernel dispatcher for each service that finishes setup.
/// </summary>
public struct OnSystemServiceLoadedEvent
{
    public SystemService service;
}
