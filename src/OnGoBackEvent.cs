/// <summary>
/// Asks the current scene to go back.
/// </summary>
public struct OnGoBackEvent
{
}
