/// <summary>
/// Hides the status bars whose StatusBar.Direction bits are set in featureFlag.
/// </summary>
public struct OnStatusBarHidEvent
{
    public int featureFlag;
}
