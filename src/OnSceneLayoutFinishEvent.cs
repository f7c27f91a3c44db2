/// <summary>
/// Published by the play scene UI when its layout is done.
/// </summary>
public struct OnSceneLayoutFinishEvent
{
}
