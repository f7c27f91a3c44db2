/// <summary>
/// Event value carrying the new visible state of the dim.
/// </summary>
public struct OnDimVisibleChangeEvent
{
    public bool isVisibled;

    public OnDimVisibleChangeEvent(bool visibled)
    {
        isVisibled = visibled;
    }
}
