/// <summary>
/// Published by a scene when it is ready to be shown; the loading overlay is then removed.
/// </summary>
public struct OnSceneReadyEvent
{
}
