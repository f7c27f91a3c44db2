using SolneDex.Bubble;

/// <summary>
/// Shows or hides the side-bar item of the given type.
/// </summary>
public struct OnStatusBarSideItemVisibleEvent
{
    public StatusBar.ItemType itemType;
    public bool isShow;
}
