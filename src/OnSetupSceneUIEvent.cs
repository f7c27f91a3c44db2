/// <summary>
/// Published by the menu scene when it starts setting up its UI.
/// </summary>
public struct OnSetupSceneUIEvent
{
}
