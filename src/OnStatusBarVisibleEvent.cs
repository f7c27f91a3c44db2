/// <summary>
/// Shows the status bars whose StatusBar.Direction bits are set in featureFlag.
/// </summary>
public struct OnStatusBarVisibleEvent
{
    public int featureFlag;
}
